using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpeechStudio
{
	/// <summary>
	/// Record Voice Commands: edits the rows of Recording.xml (Name, FileName, Process) and saves
	/// them there.
	/// </summary>
	public class RecordedMessages : Form
	{
		private DataGridView dataGrid;
		private Label labelHelp;
		private Button buttonSave;
		private Button buttonCancel;
		private RecordDataset records = new RecordDataset();

		public RecordedMessages()
		{
			InitializeComponent();
			records.ReadXml("Recording.xml");
			dataGrid.DataSource = records.Tables["Recording"];
		}

		private void InitializeComponent()
		{
			this.dataGrid = new DataGridView();
			this.labelHelp = new Label();
			this.buttonSave = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataGrid.Location = new Point(8, 8);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new Size(480, 216);
			this.dataGrid.TabIndex = 0;
			this.labelHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.labelHelp.Location = new Point(8, 232);
			this.labelHelp.Name = "labelHelp";
			this.labelHelp.Size = new Size(312, 40);
			this.labelHelp.Text = "Process: website, a program (.exe), or empty. FileName: an address, a file, or a search pattern such as *.txt.";
			this.buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonSave.Location = new Point(328, 240);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.TabIndex = 1;
			this.buttonSave.Text = "Save";
			this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(413, 240);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(496, 272);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.labelHelp);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonCancel);
			this.Name = "RecordedMessages";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Record Voice Commands";
			this.ResumeLayout(false);
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			dataGrid.EndEdit();
			BindingContext[records.Tables["Recording"]].EndCurrentEdit();
			records.WriteXml("Recording.xml");
			DialogResult = DialogResult.OK;
		}
	}
}
