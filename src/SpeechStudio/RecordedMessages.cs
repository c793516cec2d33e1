/*
 * An editor for Recording.xml in the current working directory. The constructor loads it into a
 * RecordDataset and adds one list row per DataRow, with the DataRow kept in the item's Tag. Add,
 * Change and Delete edit the DataRows directly and then refresh or remove the matching list item,
 * so the list and the table stay in step. Only Save writes the file; Cancel leaves the file as it
 * was.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SpeechStudio
{
	/// <summary>
	/// Record Voice Commands: lists the rows of Recording.xml (Name, FileName, Process); Add,
	/// Change and Delete edit them from the text boxes, and Save writes the rows that have a Name.
	/// </summary>
	public class RecordedMessages : Form
	{
		private ListView listCommands;
		private Label labelName;
		private Label labelFileName;
		private Label labelProcess;
		private TextBox textName;
		private TextBox textFileName;
		private TextBox textProcess;
		private Label labelHelp;
		private Button buttonAdd;
		private Button buttonChange;
		private Button buttonDelete;
		private Button buttonSave;
		private Button buttonCancel;
		private RecordDataset records = new RecordDataset();

		public RecordedMessages()
		{
			InitializeComponent();
			// Before the first Save there is no Recording.xml, and the list starts empty.
			if(File.Exists("Recording.xml"))
			{
				records.ReadXml("Recording.xml");
			}
			foreach(DataRow row in records.Tables["Recording"].Rows)
			{
				AddItem(row);
			}
		}

		private void InitializeComponent()
		{
			this.listCommands = new ListView();
			this.labelName = new Label();
			this.labelFileName = new Label();
			this.labelProcess = new Label();
			this.textName = new TextBox();
			this.textFileName = new TextBox();
			this.textProcess = new TextBox();
			this.labelHelp = new Label();
			this.buttonAdd = new Button();
			this.buttonChange = new Button();
			this.buttonDelete = new Button();
			this.buttonSave = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.listCommands.Columns.Add("Name", 120, HorizontalAlignment.Left);
			this.listCommands.Columns.Add("FileName", 250, HorizontalAlignment.Left);
			this.listCommands.Columns.Add("Process", 100, HorizontalAlignment.Left);
			this.listCommands.FullRowSelect = true;
			this.listCommands.HideSelection = false;
			this.listCommands.Location = new Point(8, 8);
			this.listCommands.MultiSelect = false;
			this.listCommands.Name = "listCommands";
			this.listCommands.Size = new Size(480, 160);
			this.listCommands.TabIndex = 0;
			this.listCommands.View = View.Details;
			this.listCommands.SelectedIndexChanged += new EventHandler(this.listCommands_SelectedIndexChanged);
			this.labelName.Location = new Point(8, 180);
			this.labelName.Size = new Size(72, 16);
			this.labelName.Text = "Name";
			this.labelFileName.Location = new Point(8, 206);
			this.labelFileName.Size = new Size(72, 16);
			this.labelFileName.Text = "FileName";
			this.labelProcess.Location = new Point(8, 232);
			this.labelProcess.Size = new Size(72, 16);
			this.labelProcess.Text = "Process";
			this.textName.Location = new Point(80, 176);
			this.textName.Name = "textName";
			this.textName.Size = new Size(408, 20);
			this.textName.TabIndex = 1;
			this.textFileName.Location = new Point(80, 202);
			this.textFileName.Name = "textFileName";
			this.textFileName.Size = new Size(408, 20);
			this.textFileName.TabIndex = 2;
			this.textProcess.Location = new Point(80, 228);
			this.textProcess.Name = "textProcess";
			this.textProcess.Size = new Size(408, 20);
			this.textProcess.TabIndex = 3;
			this.labelHelp.Location = new Point(8, 256);
			this.labelHelp.Name = "labelHelp";
			this.labelHelp.Size = new Size(480, 32);
			this.labelHelp.Text = "Process: website, a program (.exe), or empty. FileName: an address, a file, or a search pattern such as *.txt.";
			this.buttonAdd.Location = new Point(8, 296);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.TabIndex = 4;
			this.buttonAdd.Text = "Add";
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			this.buttonChange.Location = new Point(93, 296);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.TabIndex = 5;
			this.buttonChange.Text = "Change";
			this.buttonChange.Click += new EventHandler(this.buttonChange_Click);
			this.buttonDelete.Location = new Point(178, 296);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.TabIndex = 6;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			this.buttonSave.Location = new Point(328, 296);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.TabIndex = 7;
			this.buttonSave.Text = "Save";
			this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(413, 296);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 8;
			this.buttonCancel.Text = "Cancel";
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(496, 328);
			this.Controls.Add(this.listCommands);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelFileName);
			this.Controls.Add(this.labelProcess);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.textFileName);
			this.Controls.Add(this.textProcess);
			this.Controls.Add(this.labelHelp);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RecordedMessages";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Record Voice Commands";
			this.ResumeLayout(false);
		}

		private void AddItem(DataRow row)
		{
			// Three empty cells are created first, so that ShowRow can index SubItems 0 to 2; cell
			// 0 is the item's own text.
			ListViewItem item = new ListViewItem(new string[] { "", "", "" });
			item.Tag = row;
			listCommands.Items.Add(item);
			ShowRow(item);
		}

		private void ShowRow(ListViewItem item)
		{
			DataRow row = (DataRow)item.Tag;
			item.SubItems[0].Text = row["Name"].ToString();
			item.SubItems[1].Text = row["FileName"].ToString();
			item.SubItems[2].Text = row["Process"].ToString();
		}

		private void listCommands_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The selection can become empty when the user deselects, or between two selections;
			// the text boxes then keep their last values.
			if(listCommands.SelectedItems.Count == 0) return;
			DataRow row = (DataRow)listCommands.SelectedItems[0].Tag;
			textName.Text = row["Name"].ToString();
			textFileName.Text = row["FileName"].ToString();
			textProcess.Text = row["Process"].ToString();
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			// A name is required, and all three values are stored trimmed. The boxes are cleared
			// afterwards, so the next Add starts empty.
			if(textName.Text.Trim().Length == 0) return;
			AddItem(records.Tables["Recording"].Rows.Add(textName.Text.Trim(), textFileName.Text.Trim(), textProcess.Text.Trim()));
			textName.Text = textFileName.Text = textProcess.Text = "";
		}

		private void buttonChange_Click(object sender, EventArgs e)
		{
			if(listCommands.SelectedItems.Count == 0 || textName.Text.Trim().Length == 0) return;
			DataRow row = (DataRow)listCommands.SelectedItems[0].Tag;
			row["Name"] = textName.Text.Trim();
			row["FileName"] = textFileName.Text.Trim();
			row["Process"] = textProcess.Text.Trim();
			ShowRow(listCommands.SelectedItems[0]);
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if(listCommands.SelectedItems.Count == 0) return;
			ListViewItem item = listCommands.SelectedItems[0];
			((DataRow)item.Tag).Delete();
			listCommands.Items.Remove(item);
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			// Rows without a Name, such as an empty row of an older file, are not kept.
			foreach(DataRow row in records.Tables["Recording"].Select("Name IS NULL OR Name = ''"))
			{
				row.Delete();
			}
			records.WriteXml("Recording.xml");
			DialogResult = DialogResult.OK;
		}
	}
}
