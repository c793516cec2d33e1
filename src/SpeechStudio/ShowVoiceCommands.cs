/*
 * Shows, in a resizable list, the Phrase of every Command row in VoiceCommands.xml whose
 * Application matches the given name exactly. The file is read from the executable's folder each
 * time setApplicationName is called.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SpeechStudio
{
	/// <summary>
	/// Lists the voice commands of one window, from VoiceCommands.xml beside the program.
	/// </summary>
	public class ShowVoiceCommands : Form
	{
		private ListBox listCommands;
		private Button buttonClose;

		public ShowVoiceCommands()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.listCommands = new ListBox();
			this.buttonClose = new Button();
			this.SuspendLayout();
			this.listCommands.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listCommands.Font = new Font("Arial", 9F, FontStyle.Bold);
			this.listCommands.Location = new Point(8, 8);
			this.listCommands.Name = "listCommands";
			this.listCommands.Size = new Size(232, 260);
			this.listCommands.TabIndex = 0;
			this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonClose.DialogResult = DialogResult.OK;
			this.buttonClose.Location = new Point(165, 276);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "Close";
			this.AcceptButton = this.buttonClose;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new Size(248, 308);
			this.Controls.Add(this.listCommands);
			this.Controls.Add(this.buttonClose);
			this.Name = "ShowVoiceCommands";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Voice Commands";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Lists the commands of the named window: "FileExplorer" or "PhotoAlbum".
		/// </summary>
		public void setApplicationName(string applicationName)
		{
			DataSet commands = new DataSet();
			commands.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VoiceCommands.xml"));
			// Clearing first lets a second call replace the list instead of adding to it.
			listCommands.Items.Clear();
			foreach(DataRow row in commands.Tables["Command"].Rows)
			{
				// The file must contain Command elements with Application and Phrase values;
				// otherwise the table or its columns are missing and this loop throws.
				if(row["Application"].ToString().Equals(applicationName)) listCommands.Items.Add(row["Phrase"].ToString());
			}
		}
	}
}
