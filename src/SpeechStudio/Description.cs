/*
 * A fixed-size dialog in which the caller sets the label and the text, shows the dialog, then
 * reads getDescription. The stored text changes only when OK is clicked, so Cancel or closing the
 * window returns what setDescription gave.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpeechStudio
{
	/// <summary>
	/// Edits an image's description, or asks a new folder's name. OK keeps what was typed;
	/// closing it otherwise leaves the text it was given.
	/// </summary>
	public class Description : Form
	{
		private Label labelImageName;
		private TextBox textDescription;
		private Button buttonOK;
		private Button buttonCancel;
		private string description = "";

		public Description()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelImageName = new Label();
			this.textDescription = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.labelImageName.Font = new Font("Arial", 9F, FontStyle.Bold);
			this.labelImageName.Location = new Point(8, 8);
			this.labelImageName.Name = "labelImageName";
			this.labelImageName.Size = new Size(304, 16);
			this.textDescription.Location = new Point(8, 32);
			this.textDescription.Multiline = true;
			this.textDescription.Name = "textDescription";
			this.textDescription.Size = new Size(304, 64);
			this.textDescription.TabIndex = 0;
			this.buttonOK.Location = new Point(152, 104);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(237, 104);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(320, 136);
			this.Controls.Add(this.labelImageName);
			this.Controls.Add(this.textDescription);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Description";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Description";
			this.ResumeLayout(false);
		}

		public void setDescription(string text)
		{
			description = text;
			textDescription.Text = text;
		}

		public void setImageName(string imageName)
		{
			labelImageName.Text = imageName;
		}

		public string getDescription()
		{
			return description;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			description = textDescription.Text;
			// Setting DialogResult closes a dialog that was shown with ShowDialog.
			DialogResult = DialogResult.OK;
		}
	}
}
