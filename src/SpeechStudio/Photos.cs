/*
 * Runs a photo album window in which each subfolder of Folders under the start-up directory is a
 * tab, and that folder's imagedata.xml lists its images with their names, file paths and
 * descriptions. Switching tabs moves the one shared listBox onto the chosen tab and reloads
 * imageDataset from that folder's XML. Menu clicks and recognized phrases lead to the same
 * operations. After each change the table is written back to the XML, and RebuildGrammar refills
 * the recognition rule with the current image and folder names. A background thread can page
 * through image search results, save each image into the selected folder and add it to the table
 * through Invoke.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using SpeechLib;
using AgentObjects;
using Samar.GroupPanel;


namespace SpeechStudio
{
	public partial class Photos: System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem FileMenu;
		private System.Windows.Forms.MenuItem menuLoadImage;
		private System.Windows.Forms.MenuItem menuDeleteImage;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.MenuItem menuOptions;
		private AxAgentObjects.AxAgent axAgent;
		private System.Windows.Forms.TextBox showSpeechText;
		private AgentObjects.IAgentCtlCharacterEx EnglishCharacter;
		
		/// <summary>
		/// Single dynamic rule that RebuildGrammar clears and refills with every phrase the form
		/// listens for.
		/// </summary>
		private ISpeechGrammarRule ruleListItems;

		private SpSharedRecoContext objRecoContext = null;
		private ISpeechRecoGrammar grammar = null;

		/// <summary>
		/// RebuildGrammar does nothing and returns false while this is false, so callers test it
		/// before rebuilding.
		/// </summary>
		private bool speechEnabled = false;
		private bool speechInitialized = false;

		private System.Windows.Forms.MenuItem menuDescription;
		/// <summary>
		/// Holds only the selected folder's "Image" table, keyed by ImageName; LoadListBox clears
		/// and reloads it on every folder change, and edits are saved to that folder's
		/// imagedata.xml.
		/// </summary>
		private Dataset imageDataset = new Dataset();
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.MenuItem menuItem1;
		
		/// <summary>
		/// When true, listBox_SelectedIndexChanged shows images without speaking their
		/// descriptions; voice commands set it true after a delete and false after most other
		/// commands.
		/// </summary>
		private bool deletingImage = false;
		
		/// <summary>
		/// Shared scratch index, reused by the voice dispatcher and the spoken-folder delete.
		/// </summary>
		private int index = -1;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.MenuItem menuCreateFolder;
		private System.Windows.Forms.MenuItem menuDeleteFolder;
		/// <summary>
		/// The download runs here; buttonStop_Click aborts and joins it on Stop, on Exit and on
		/// closing.
		/// </summary>
		private System.Threading.Thread DownloadThread = null;
		private bool InProgress = false;
		/// <summary>
		/// Replaced with a new list on each GetImagesFromGoogle call and returned from it.
		/// </summary>
		private System.Collections.ArrayList urlList;
		private Salamander.Windows.Forms.CollapsiblePanelBar collapsiblePanelBar1;
		private Salamander.Windows.Forms.CollapsiblePanel collapsiblePanel1;
		private System.Windows.Forms.TextBox searchText;
		private System.Windows.Forms.Button buttonStart;
		private System.Windows.Forms.Button buttonStop;

		/// <summary>
		/// One list box serves every folder: AddControl moves it onto whichever tab is selected,
		/// and it is refilled from that folder's table.
		/// </summary>
		private System.Windows.Forms.ListBox listBox;
		private GroupPanel groupPanel;
		/// <summary>
		/// Ends with the directory separator, so appending "Folders" yields a path under the
		/// application directory.
		/// </summary>
		private string startUpPath = Application.StartupPath + Path.DirectorySeparatorChar;
		private System.Windows.Forms.MenuItem menuVoiceCommands;
		/// <summary>
		/// File path of the image last shown from a list selection.
		/// </summary>
		private string selectedImageFile = "";

		public Photos()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// listBox starts hidden until a folder tab takes it; showSpeechText is hidden and only
		/// carries recognized text to its TextChanged handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Photos));
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.FileMenu = new System.Windows.Forms.MenuItem();
			this.menuCreateFolder = new System.Windows.Forms.MenuItem();
			this.menuDeleteFolder = new System.Windows.Forms.MenuItem();
			this.menuLoadImage = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuOptions = new System.Windows.Forms.MenuItem();
			this.menuDescription = new System.Windows.Forms.MenuItem();
			this.menuDeleteImage = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuVoiceCommands = new System.Windows.Forms.MenuItem();
			this.axAgent = new AxAgentObjects.AxAgent();
			this.showSpeechText = new System.Windows.Forms.TextBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.collapsiblePanelBar1 = new Salamander.Windows.Forms.CollapsiblePanelBar();
			this.groupPanel = new Samar.GroupPanel.GroupPanel();
			this.listBox = new System.Windows.Forms.ListBox();
			this.collapsiblePanel1 = new Salamander.Windows.Forms.CollapsiblePanel();
			this.buttonStop = new System.Windows.Forms.Button();
			this.buttonStart = new System.Windows.Forms.Button();
			this.searchText = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.axAgent)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBar1)).BeginInit();
			this.collapsiblePanelBar1.SuspendLayout();
			this.collapsiblePanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.pictureBox.BackColor = System.Drawing.SystemColors.ControlText;
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox.Location = new System.Drawing.Point(8, 16);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(672, 560);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 1;
			this.pictureBox.TabStop = false;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.FileMenu,
																					  this.menuOptions});
			// 
			// FileMenu
			// 
			this.FileMenu.Index = 0;
			this.FileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuCreateFolder,
																					 this.menuDeleteFolder,
																					 this.menuLoadImage,
																					 this.menuExit});
			this.FileMenu.Text = "File";
			// 
			// menuCreateFolder
			// 
			this.menuCreateFolder.Index = 0;
			this.menuCreateFolder.Text = "Create Folder";
			this.menuCreateFolder.Click += new System.EventHandler(this.menuCreateFolder_Click);
			// 
			// menuDeleteFolder
			// 
			this.menuDeleteFolder.Index = 1;
			this.menuDeleteFolder.Text = "Delete Folder";
			this.menuDeleteFolder.Click += new System.EventHandler(this.menuDeleteFolder_Click);
			// 
			// menuLoadImage
			// 
			this.menuLoadImage.Index = 2;
			this.menuLoadImage.Text = "Load Image";
			this.menuLoadImage.Click += new System.EventHandler(this.menuLoadImage_Click);
			// 
			// menuExit
			// 
			this.menuExit.Index = 3;
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuOptions
			// 
			this.menuOptions.Index = 1;
			this.menuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuDescription,
																						this.menuDeleteImage,
																						this.menuItem1,
																						this.menuVoiceCommands});
			this.menuOptions.Text = "Options";
			// 
			// menuDescription
			// 
			this.menuDescription.Index = 0;
			this.menuDescription.Text = "Description";
			this.menuDescription.Click += new System.EventHandler(this.menuDescription_Click);
			// 
			// menuDeleteImage
			// 
			this.menuDeleteImage.Index = 1;
			this.menuDeleteImage.Text = "Delete Image";
			this.menuDeleteImage.Click += new System.EventHandler(this.menuDeleteImage_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuVoiceCommands
			// 
			this.menuVoiceCommands.Index = 3;
			this.menuVoiceCommands.Text = "Voice Commands";
			this.menuVoiceCommands.Click += new System.EventHandler(this.menuVoiceCommands_Click);
			// 
			// axAgent
			// 
			this.axAgent.Enabled = true;
			this.axAgent.Location = new System.Drawing.Point(920, 24);
			this.axAgent.Name = "axAgent";
			this.axAgent.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAgent.OcxState")));
			this.axAgent.Size = new System.Drawing.Size(32, 32);
			this.axAgent.TabIndex = 3;
			// 
			// showSpeechText
			// 
			this.showSpeechText.BackColor = System.Drawing.Color.Maroon;
			this.showSpeechText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.showSpeechText.Cursor = System.Windows.Forms.Cursors.Hand;
			this.showSpeechText.Font = new System.Drawing.Font("Times New Roman", 11.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.showSpeechText.Location = new System.Drawing.Point(360, 632);
			this.showSpeechText.Name = "showSpeechText";
			this.showSpeechText.ReadOnly = true;
			this.showSpeechText.Size = new System.Drawing.Size(344, 18);
			this.showSpeechText.TabIndex = 4;
			this.showSpeechText.Text = "";
			this.showSpeechText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.showSpeechText.Visible = false;
			this.showSpeechText.TextChanged += new System.EventHandler(this.showSpeechText_TextChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox1.Controls.Add(this.pictureBox);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(256, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(688, 584);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.progressBar.Location = new System.Drawing.Point(8, 592);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(928, 23);
			this.progressBar.TabIndex = 16;
			// 
			// collapsiblePanelBar1
			// 
			this.collapsiblePanelBar1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left;
			this.collapsiblePanelBar1.BackColor = System.Drawing.Color.CornflowerBlue;
			this.collapsiblePanelBar1.Border = 8;
			this.collapsiblePanelBar1.Controls.Add(this.groupPanel);
			this.collapsiblePanelBar1.Controls.Add(this.listBox);
			this.collapsiblePanelBar1.Controls.Add(this.collapsiblePanel1);
			this.collapsiblePanelBar1.Location = new System.Drawing.Point(0, 0);
			this.collapsiblePanelBar1.Name = "collapsiblePanelBar1";
			this.collapsiblePanelBar1.Size = new System.Drawing.Size(248, 592);
			this.collapsiblePanelBar1.Spacing = 8;
			this.collapsiblePanelBar1.TabIndex = 17;
			// 
			// groupPanel
			// 
			this.groupPanel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.groupPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
			this.groupPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.groupPanel.ColorLeft = System.Drawing.Color.Empty;
			this.groupPanel.ColorRight = System.Drawing.Color.Empty;
			this.groupPanel.DownImage = null;
			this.groupPanel.HotTrack = true;
			this.groupPanel.HotTrackColor = System.Drawing.SystemColors.HotTrack;
			this.groupPanel.ImageList = null;
			this.groupPanel.LabelMaxLenght = 32767;
			this.groupPanel.Location = new System.Drawing.Point(8, 120);
			this.groupPanel.Name = "groupPanel";
			this.groupPanel.SelectedIndex = 0;
			this.groupPanel.Size = new System.Drawing.Size(232, 464);
			this.groupPanel.TabHeight = 16;
			this.groupPanel.TabIndex = 2;
			this.groupPanel.TransparentColor = System.Drawing.Color.Empty;
			this.groupPanel.UpImage = null;
			this.groupPanel.SelectedIndexChanged += new System.EventHandler(this.groupPanel_SelectedIndexChanged);
			// 
			// listBox
			// 
			this.listBox.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
			this.listBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listBox.Location = new System.Drawing.Point(16, 104);
			this.listBox.Name = "listBox";
			this.listBox.Size = new System.Drawing.Size(216, 13);
			this.listBox.TabIndex = 1;
			this.listBox.Visible = false;
			this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// collapsiblePanel1
			// 
			this.collapsiblePanel1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.collapsiblePanel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
			this.collapsiblePanel1.Controls.Add(this.buttonStop);
			this.collapsiblePanel1.Controls.Add(this.buttonStart);
			this.collapsiblePanel1.Controls.Add(this.searchText);
			this.collapsiblePanel1.EndColour = System.Drawing.Color.FromArgb(((System.Byte)(199)), ((System.Byte)(212)), ((System.Byte)(247)));
			this.collapsiblePanel1.Image = null;
			this.collapsiblePanel1.Location = new System.Drawing.Point(8, 8);
			this.collapsiblePanel1.MyContainer = null;
			this.collapsiblePanel1.Name = "collapsiblePanel1";
			this.collapsiblePanel1.PanelState = Salamander.Windows.Forms.PanelState.Expanded;
			this.collapsiblePanel1.Size = new System.Drawing.Size(232, 100);
			this.collapsiblePanel1.StartColour = System.Drawing.Color.White;
			this.collapsiblePanel1.TabIndex = 0;
			this.collapsiblePanel1.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.collapsiblePanel1.TitleFontColour = System.Drawing.Color.Navy;
			this.collapsiblePanel1.TitleText = "Download Photos";
			// 
			// buttonStop
			// 
			this.buttonStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonStop.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonStop.Location = new System.Drawing.Point(112, 64);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.TabIndex = 3;
			this.buttonStop.Text = "Stop";
			this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			// 
			// buttonStart
			// 
			this.buttonStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonStart.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonStart.Location = new System.Drawing.Point(24, 64);
			this.buttonStart.Name = "buttonStart";
			this.buttonStart.TabIndex = 2;
			this.buttonStart.Text = "Download";
			this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
			// 
			// searchText
			// 
			this.searchText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.searchText.Location = new System.Drawing.Point(16, 32);
			this.searchText.Name = "searchText";
			this.searchText.Size = new System.Drawing.Size(192, 20);
			this.searchText.TabIndex = 1;
			this.searchText.Text = "";
			// 
			// Photos
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(954, 622);
			this.Controls.Add(this.collapsiblePanelBar1);
			this.Controls.Add(this.showSpeechText);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.axAgent);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "Photos";
			this.Text = "Photos";
			this.Load += new System.EventHandler(this.Photos_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Photos_Closing);
			((System.ComponentModel.ISupportInitialize)(this.axAgent)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBar1)).EndInit();
			this.collapsiblePanelBar1.ResumeLayout(false);
			this.collapsiblePanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		public void Photos_Load(object sender, System.EventArgs e)
		{
			// Tabs are built from the existing folders first, so the later selection of tab 0 has
			// something to select.
			getAllFolders();
			
			this.Refresh();
			this.BringToFront();
			
			InitializeSpeech();
			axAgent.Characters.Load("EnglishCharacterID", "merlin.acs");
			EnglishCharacter = axAgent.Characters["EnglishCharacterID"];
			// 1033 is the locale ID for US English.
			EnglishCharacter.LanguageID = 1033;
			EnglishCharacter.Show(null);
			EnglishCharacter.Speak("welcome", null);
			Thread.Sleep(100);
			groupPanel.ColorLeft = SystemColors.GrayText;
			if(groupPanel.TabPages.Count > 0)
			{
				groupPanel.SelectedIndex = 0; 
			}
		}

		/// <summary>
		/// Adds a chosen file to the selected folder by reference: the row stores the file's full
		/// path, and the file is not copied.
		/// </summary>
		private void menuLoadImage_Click(object sender, System.EventArgs e)
		{
			String errMsg;
			if(groupPanel.TabPages.Count == 0)
			{
				errMsg = "You have to create a folder first";
				EnglishCharacter.Speak(errMsg, null);
				return;
			}

			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.AddExtension = true;

			openFileDialog.Filter =	"Image files (*.jpg)|*.jpg|All files (*.*)|*.*" ;
			openFileDialog.FilterIndex = 1 ;
			openFileDialog.RestoreDirectory = true ;
			
			if(openFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			string fName = openFileDialog.FileName;//file with path
			string imageName = Path.GetFileNameWithoutExtension(fName);

			DataTable dataTable = imageDataset.Tables["Image"];
			
			// Image names are the table's key, so a folder holds one image of each name.
			if(dataTable.Rows.Find(imageName) != null)
			{
				errMsg = "This folder already has an image named " + imageName;
				EnglishCharacter.Speak(errMsg, null);
				return;
			}
			DataRow dataRow = dataTable.NewRow();
			dataRow["ImageName"] = imageName;
			dataRow["ImageFile"] = fName;
			dataRow["ImageDescription"] = "";
			dataTable.Rows.Add(dataRow);
			

			int selectedFolderIndex = groupPanel.SelectedIndex;
			string slectedFolderName = groupPanel.TabPages[selectedFolderIndex].Text;
			// The whole table is written back, so the XML always mirrors the list for the selected
			// folder.
			imageDataset.WriteXml(startUpPath + "Folders/" + slectedFolderName + "/imagedata.xml");
			
			listBox.Items.Add(imageName);
			if(speechEnabled)
			{
				RebuildGrammar(); 
			}
			listBox.Refresh();
			groupPanel.Refresh();
		}

		private void menuDeleteImage_Click(object sender, System.EventArgs e)
		{
			if(listBox.SelectedItem == null)
			{
				return;
			}
			deleteImage(listBox.SelectedItem.ToString());
		}

		private void menuDescription_Click(object sender, System.EventArgs e)
		{
			AddModifyDeleteDescription( );
		}

		/// <summary>
		/// Shows the selected image and speaks its description. Any failure, such as no selection
		/// or a missing file, is swallowed and leaves the current picture in place.
		/// </summary>
		private void listBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Load the  image from the  selected Folder
			try
			{
				string selectedImageName = listBox.SelectedItem.ToString();
				DataTable dataTable = imageDataset.Tables["Image"];
				DataRow dataRow = dataTable.Rows.Find(selectedImageName);
			
				string selectedImageFileName = dataRow["ImageFile"].ToString();
				string selectedImageDescription = dataRow["ImageDescription"].ToString();
			
				pictureBox.Refresh();
				ShowImage(Image.FromFile(selectedImageFileName, true));
				pictureBox.Refresh();
			
				if((selectedImageDescription.Length > 0) && (!deletingImage))
				{
					speekEnglish(selectedImageDescription);
				}
				selectedImageFile = selectedImageFileName;
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// Dispatches a recognized phrase. Writing Text raises this event again, and the empty-text
		/// check at the top ends the re-entry caused by the final clear.
		/// </summary>
		private void showSpeechText_TextChanged(object sender, System.EventArgs e)
		{
			if(showSpeechText.Text.Trim().Length == 0)
			{
				return;
			}
			// Commands are matched in lower case, because the grammar phrases are capitalized.
			showSpeechText.Text = showSpeechText.Text.ToLower();

			if(showSpeechText.Text.Equals("load image"))	
			{
				menuLoadImage_Click(sender, e);	
				deletingImage = false;
			}
			else if(showSpeechText.Text.Equals("description"))
			{
				AddModifyDeleteDescription();
				deletingImage = false;
			}
			else if(showSpeechText.Text.Equals("delete image"))
			{
				menuDeleteImage_Click(sender, e);
				deletingImage = true;
			}
			else if(showSpeechText.Text.StartsWith("delete") && showSpeechText.Text.EndsWith("image"))
			{
				// For "delete cat image", deleteSpokenImage cuts the word "delete" and the
				// trailing "image" and deletes the image "cat".
				deleteSpokenImage(showSpeechText.Text);
				deletingImage = true;
			}
			else if(showSpeechText.Text.Equals("exit application"))	
			{	
				menuExit_Click(sender, e); 
			}
			else if(showSpeechText.Text.Equals("maximize window"))
			{
				this.WindowState = FormWindowState.Maximized;
			}
			else if(showSpeechText.Text.Equals("minimize window"))
			{
				this.WindowState = FormWindowState.Minimized;
			}
			else if(showSpeechText.Text.Equals("normal window"))
			{
				this.WindowState = FormWindowState.Normal;
			}
			else if(showSpeechText.Text.Equals("hide character"))
			{
				unloadAgent();
			}
			else if(showSpeechText.Text.Equals("show character"))
			{
				unloadAgent();
				loadAgent();
			}
			else if(showSpeechText.Text.Equals("open voice commands"))
			{
				ViewVoiceCommands();
				deletingImage = false;
			}
			#region Working with Folders
			else if(showSpeechText.Text.Equals("delete folder"))
			{
				// An empty name means the folder on the selected tab.
				deleteUserFolders("");
				deletingImage = false;
			}
			else if(showSpeechText.Text.Equals("create folder"))
			{
				createUserFolders();
				showSpeechText.Text = "";
				deletingImage = false;
			}
			else if(showSpeechText.Text.EndsWith("folder") && showSpeechText.Text.StartsWith("delete"))
			{
				// For "delete summer folder", deleteSpokenFolder passes "summer folder" on, and
				// deleteUserFolders cuts the last 7 characters, " folder", to get "summer".
				deleteSpokenFolder(showSpeechText.Text);
				deletingImage = false;
			}
			#endregion
			else
			{
				deletingImage = false;
			}

			//spoken text corresponds to  any image
			//below code changes the image
			try
			{
				// Every phrase, including the commands above, is also tried as an image name; Find
				// returns null for non-images, and the resulting exception is swallowed.
				DataTable dataTable = imageDataset.Tables["Image"];
				DataRow dataRow = dataTable.Rows.Find(showSpeechText.Text.Trim());
				string imageName = dataRow["ImageFile"].ToString();
				ShowImage(Image.FromFile(imageName,true));
		
				index = listBox.FindStringExact(showSpeechText.Text.Trim());
				listBox.SelectedIndex = index;
				
			}
			catch(Exception)
			{
			}

			if(showSpeechText.Text.Trim().Length > 0)
			{
				try
				{
					// A phrase such as "summer folder" selects the tab "summer": the last 7
					// characters are dropped. Short or non-folder phrases fail and are swallowed.
					string spokenFolderName = showSpeechText.Text.Trim();
					spokenFolderName = spokenFolderName.Substring(0, spokenFolderName.Length-7);
					int spokenFolderIndex = groupPanel.TabPages[spokenFolderName].TabIndex;
			
					if(spokenFolderIndex != -1)
					{
						groupPanel.SelectedIndex = spokenFolderIndex;
						groupPanel.Refresh();
					}
				}
				catch(Exception)
				{
				}
			}

			// Clearing re-enters this handler, which returns at once on the empty text.
			showSpeechText.Text = "";
		}

		/// <summary>
		/// Replaces the shown picture with image, or clears it when image is null.
		/// </summary>
		private void ShowImage(Image image)
		{
			// Image.FromFile keeps the file open until the image is disposed, so the image
			// shown before is released.
			Image shownImage = pictureBox.Image;
			pictureBox.Image = image;
			if(shownImage != null)
			{
				shownImage.Dispose();
			}
		}

		/// <summary>
		/// Reloads the character under the same ID that every Speak call uses through
		/// EnglishCharacter.
		/// </summary>
		private void loadAgent()
		{
			axAgent.Characters.Load("EnglishCharacterID", "merlin.acs");
			EnglishCharacter = axAgent.Characters["EnglishCharacterID"];
			EnglishCharacter.LanguageID = 1033;
			EnglishCharacter.Show(null);
		}

		/// <summary>
		/// Unloading a character that is not loaded throws, and that is ignored, so "show
		/// character" can unload before it loads.
		/// </summary>
		private void unloadAgent()
		{
			try
			{
				axAgent.Characters.Unload("EnglishCharacterID");
			}
			catch
			{}
		}
		
		#region Image Operations
		/// <summary>
		/// Finds the row by case-insensitive, trimmed name. It removes the row and its list entry,
		/// saves the XML, clears the picture and rebuilds the grammar. It then selects the first
		/// remaining image or clears the list, and reselects the folder's tab.
		/// </summary>
		private void deleteImage(string listImageName)
		{
			string selectedGroupPanelName = "";
			listImageName = listImageName.ToLower();
			DataTable dataTable = imageDataset.Tables["Image"];
			DataView dataView = new DataView(dataTable);
			int counter = 0;

			for(;counter < dataView.Count; counter++)
			{
				if(dataView.Count > 0)
				{
					DataRowView dataRowView = dataView[counter];
					string compareImageName = dataRowView["ImageName"].ToString();
					compareImageName = compareImageName.ToLower();

					if(listImageName.Trim().Equals(compareImageName.Trim()))
					{
						// The list entry is found by exact string, then removed through the
						// selection.
						int index = listBox.FindStringExact(listImageName);
						listBox.SelectedIndex = index;
						listBox.Items.RemoveAt(listBox.SelectedIndex);
						dataRowView.Delete();
						//remove image from selected folder xml file
						index = groupPanel.SelectedIndex;
						selectedGroupPanelName = groupPanel.TabPages[index].Text;
						imageDataset.WriteXml(startUpPath + "Folders/" + selectedGroupPanelName + "/imagedata.xml");
						
						listBox.Refresh();
						ShowImage(null);
						if(speechEnabled)
						{
							RebuildGrammar();
						}
					}
				}
			}//end  outer   for

			if(listBox.Items.Count == 0)
			{	
				listBox.Items.Clear();
				listBox.Refresh();
				ShowImage(null);
			}else if (listBox.Items.Count > 0)
			{
				// Selecting index 0 raises listBox_SelectedIndexChanged, which shows that image.
				listBox.SelectedIndex = 0 ;
			}
			if(selectedGroupPanelName.Trim().Length > 0)
			{
				// Reselects the saved folder by name, so the selected tab is the folder the table
				// was just written to.
				int i = groupPanel.TabPages[selectedGroupPanelName].TabIndex;
				groupPanel.SelectedIndex = i;
			}
			showSpeechText.Text = "";
		}
		#endregion

		/// <summary>
		/// Stops any download, unloads the visible character and disables recognition, in that
		/// order, before disposing the form.
		/// </summary>
		private void menuExit_Click(object sender, System.EventArgs e)
		{
			// A running download ends first, and the character and recognition are released
			// before the form is disposed.
			buttonStop_Click(sender, e);
			if(this.EnglishCharacter.Visible)
			{
				axAgent.Characters.Unload("EnglishCharacterID");	
			}
			DisableSpeech();
			this.Dispose();
			this.Close();
		}
		#region  speech
		/// <summary>
		/// Partial recognition results are ignored; only final results are acted on.
		/// </summary>
		public void RecoContext_Hypothesis(int StreamNumber, object StreamPosition, SpeechLib.ISpeechRecoResult Result)
		{
		}

		public void RecoContext_Recognition(int StreamNumber, object StreamPosition, SpeechLib.SpeechRecognitionType RecognitionType, SpeechLib.ISpeechRecoResult Result)
		{
			// Writes the whole recognized phrase into showSpeechText, whose TextChanged handler
			// dispatches it.
			showSpeechText.Text = Result.PhraseInfo.GetText(0, -1, true);
			
		}
		
		/// <summary>
		/// Rebuilds dynamic grammar rule
		/// </summary>
		public bool RebuildGrammar()
		{
			// Returns true even when the rebuild fails after showing the error, so true only means
			// a rebuild was attempted.
			if( !speechEnabled || this.DesignMode ) return false;
			
			// Each phrase gets the next number as its property ID. For example, 2 images and 1
			// folder use IDs 1–4 for image phrases, 5–6 for the folder, then 7–18 for the 12 fixed
			// commands.
			int step = 0;
			object propValue = "";

			try
			{
				ruleListItems.Clear();
			
				DataTable dataTable = imageDataset.Tables["Image"];
				DataView dataView = new DataView(dataTable);
				
				int counter = 0;
				for(;counter < dataView.Count; counter++)
				{
					if(dataView.Count > 0)
					{
						DataRowView dataRowView = dataView[counter];
						string imageName = dataRowView["ImageName"].ToString();
						step++;
						// Two phrases per image: its bare name, which shows it, and "delete <name>
						// image".
						ruleListItems.InitialState.AddWordTransition(null, imageName,	" ", SpeechGrammarWordType.SGLexical, imageName, step,	ref propValue, 1.0F);
						
						step++;
						string strDeleteSpeech = "delete " + imageName + " image";
						ruleListItems.InitialState.AddWordTransition(null, strDeleteSpeech,	" ", SpeechGrammarWordType.SGLexical, strDeleteSpeech, step, ref propValue, 1.0F);
					}
				}


				//for Folder
				string[] dirs = Directory.GetDirectories(startUpPath + "Folders");
				foreach(string dir in dirs)
				{
					string folderString = "";
					// Keeps the last path segment, so a directory ending in Folders/summer yields
					// "summer".
					foreach(string folder in dir.Split(Path.DirectorySeparatorChar))
					{
						folderString = folder;
					}
					// Folder phrases end in " Folder", the 7-character suffix that the voice
					// handler and deleteUserFolders strip off.
					folderString = folderString + " Folder";
					step++;
					ruleListItems.InitialState.AddWordTransition(null, folderString, " ", SpeechGrammarWordType.SGLexical, folderString, step, ref propValue, 1.0F);
					
					
					step++;
					string deleteFolderString = "delete " + folderString;
					ruleListItems.InitialState.AddWordTransition(null, deleteFolderString, " ", SpeechGrammarWordType.SGLexical, deleteFolderString, step, ref propValue, 1.0F);	
				}
				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Load Image", " ", SpeechGrammarWordType.SGLexical, "Load Image", step, ref propValue, 1.0F);	

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Delete Image", " ", SpeechGrammarWordType.SGLexical, "Delete Image", step, ref propValue, 1.0F);			

				step++;
				// The spoken word is "Description", which is the text the dispatcher compares
				// against.
				ruleListItems.InitialState.AddWordTransition(null, "Description", " ", SpeechGrammarWordType.SGLexical, "Add Description ", step, ref propValue, 1.0F);			
				
				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Exit Application", " ", SpeechGrammarWordType.SGLexical, "Exit Application", step, ref propValue, 1.0F);			

				step++;
                	ruleListItems.InitialState.AddWordTransition(null, "Open Voice Commands", " ", SpeechGrammarWordType.SGLexical, "Open Voice Commands", step, ref propValue, 1.0F);			

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Delete Folder", " ", SpeechGrammarWordType.SGLexical, "Delete Folder", step, ref propValue, 1.0F);			

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Create Folder", " ", SpeechGrammarWordType.SGLexical, "Create Folder", step, ref propValue, 1.0F);			

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Maximize Window", " ", SpeechGrammarWordType.SGLexical, "Maximize Window", step, ref propValue, 1.0F);			

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Minimize Window", " ", SpeechGrammarWordType.SGLexical, "Minimize Window", step, ref propValue, 1.0F);			

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Normal Window", " ", SpeechGrammarWordType.SGLexical, "Normal Window", step, ref propValue, 1.0F);			

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Hide Character", " ", SpeechGrammarWordType.SGLexical, "Hide Character", step, ref propValue, 1.0F);			

				step++;
				ruleListItems.InitialState.AddWordTransition(null, "Show Character", " ", SpeechGrammarWordType.SGLexical, "Show Character", step, ref propValue, 1.0F);			

                // Changes take effect only on commit.
                grammar.Rules.Commit();
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception caught when rebuilding dynamic listbox rule.\r\n\r\n" + e.ToString(), "Error");
            }

            return true;
        }
		
		/// <summary>
		/// Enables recognition.
		/// </summary>
		private bool EnableSpeech()
		{
			if( this.DesignMode ) return false;

			// The first call initializes recognition, and later calls rebuild the grammar, so
			// images and folders added meanwhile are heard; the context is then enabled either
			// way.
			if(!speechInitialized)
			{
				InitializeSpeech();
			}
			else
			{
				RebuildGrammar();
			}
			objRecoContext.State = SpeechRecoContextState.SRCS_Enabled;

			return true;
		}

		/// <summary>
		/// Disables recognition.
		/// </summary>
		private bool DisableSpeech() 
		{
			if( this.DesignMode ) return false;
			// Before initialization there is no context to disable.
			if(speechInitialized)
			{
				objRecoContext.State = SpeechRecoContextState.SRCS_Disabled;
			}
			return true;
		 }
		#endregion 
		#region  Response Operations
		/// <summary>
		/// Opens the Description dialog for the selected image, stores its returned text as the
		/// description and saves the table. Recognition is off while the modal dialog is open. With
		/// no selection, SelectedItem is null, and the catch speaks a prompt instead.
		/// </summary>
		private void AddModifyDeleteDescription( )
		{
			try
			{
				string selectedImageName = listBox.SelectedItem.ToString();
				DataTable dataTable = imageDataset.Tables["Image"];
				DataRow dataRow = dataTable.Rows.Find(selectedImageName);	
			
				string imageDescription = dataRow["ImageDescription"].ToString();
			
				DisableSpeech();
				Description description = new Description();
				description.setDescription(imageDescription);
				description.setImageName(selectedImageName);
				description.ShowDialog();
				string updatedImageDescription = description.getDescription();
				description.Close();
				EnableSpeech();
				dataRow["ImageDescription"] = updatedImageDescription;

				int selectedFolderIndex = groupPanel.SelectedIndex;
				string slectedFolderName = groupPanel.TabPages[selectedFolderIndex].Text;
				imageDataset.WriteXml("Folders/" + slectedFolderName + "/imagedata.xml");
			}
			catch(Exception)
			{
				speekEnglish("you need to select a image first");		
			}
		}
		#endregion
		#region  Folder
		/// <summary>
		/// Adds one tab per subfolder, named by the last path segment, and parks the shared listBox
		/// on each tab as it is added.
		/// </summary>
		private void ProcessDirectory(string targetDirectory) 
		{
			string[] dirs = Directory.GetDirectories(targetDirectory);
			
			foreach(string dir in dirs)
			{
				string folderName = "";
				foreach(string folder in dir.Split(Path.DirectorySeparatorChar))
				{
					folderName = folder;
				}

				groupPanel.TabPages.Add(new Samar.GroupPanel.TabPage(folderName));
				groupPanel.TabPages[folderName].AddControl(listBox);
				groupPanel.Refresh();
			}
		}

		/// <summary>
		/// On first run the Folders directory is created, and no tabs are made.
		/// </summary>
		private void getAllFolders()
		{
			if(Directory.Exists(startUpPath + "Folders"))
			{
				ProcessDirectory(startUpPath + "Folders");
			}
			else
			{
				Directory.CreateDirectory(startUpPath + "Folders");
			}
		}

		/// <summary>
		/// Clears first, so a folder without imagedata.xml shows an empty list and an empty table.
		/// </summary>
		private void LoadListBox(String folderName)
		{
			imageDataset.Clear();
			listBox.Items.Clear();
			if(File.Exists(startUpPath + "Folders/" + folderName + "/imagedata.xml"))
			{
				imageDataset.ReadXml(startUpPath + "Folders/" + folderName + "/imagedata.xml");
				ReadImageDataFromXML();
			}
		}

		/// <summary>
		/// Reuses the Description dialog as a name prompt. Empty names and names whose directory
		/// already exists are ignored. The folder and its tab use the lower-cased name, and the new
		/// tab is selected.
		/// </summary>
		private void createUserFolders()
		{
			Description description = new Description();
			description.ShowDialog();
			string newFolderName = description.getDescription();
			description.Close();

			if(newFolderName.Trim().Length == 0)
			{
				return;
			}
			
			if(Directory.Exists("Folders/" + newFolderName))
			{
				return;
			}
			
			Directory.CreateDirectory("Folders/" + newFolderName.Trim().ToLower());
			groupPanel.TabPages.Add(new Samar.GroupPanel.TabPage(newFolderName.ToLower()));
			groupPanel.TabPages[newFolderName.ToLower()].AddControl(listBox);
			int i = groupPanel.TabPages[newFolderName.ToLower()].TabIndex;
			groupPanel.SelectedIndex = i;
			listBox.Refresh();
			listBox.Show();
			groupPanel.Refresh();
			
			if(speechEnabled)
			{
				RebuildGrammar();
			}
		}//end method createUserFolders

		
		/// <summary>
		/// Deletes a folder and everything in it. With more than one tab, it removes the tab and
		/// loads whichever tab is then selected; with the last tab, it clears the list, the tabs
		/// and the picture.
		/// </summary>
		private void deleteUserFolders(string folderName)
		{
			//For selected Folder
			int i;
			string folderToDelete;

			if(folderName.Trim().Length == 0)
			{
				// With no folder there is none selected to delete.
				if(groupPanel.TabPages.Count == 0)
				{
					return;
				}
				i = groupPanel.SelectedIndex;
				folderToDelete = groupPanel.TabPages[i].Text;
				folderToDelete = folderToDelete.Trim();

				if(Directory.Exists("Folders/" + folderToDelete))
				{ 
					Directory.GetCurrentDirectory();
					try
					{
						// The picture is cleared first, because an image file opened from this
						// folder stays locked while shown and would block the recursive delete.
						ShowImage(null);
						Directory.Delete("Folders/" + folderToDelete, true);
						if(groupPanel.TabPages.Count > 1)
						{
							i = groupPanel.TabPages[folderToDelete].TabIndex;
							groupPanel.TabPages.Remove(i);
							listBox.Show();
							i = groupPanel.SelectedIndex;
							folderName = groupPanel.TabPages[i].Text;
							listBox.Show();
							LoadListBox(folderName);
							listBox.Refresh();
							groupPanel.Refresh();
							
							if(speechEnabled)
							{
								RebuildGrammar();	
							}
						}
						else
						{
							listBox.Items.Clear();
							groupPanel.TabPages.Clear();
							groupPanel.Refresh();
							ShowImage(null);
						}
					}
					catch(Exception)
					{
						EnglishCharacter.Speak("The folder " + folderToDelete + " could not be deleted", null);
					}
				}
				//end of  if
			}
			else//for spoken Folder
			{
				// folderName arrives as "<name> folder"; dropping the last 7 characters leaves
				// "<name>".
				folderToDelete = folderName.Substring(0, folderName.Length-7);
				if(Directory.Exists("Folders/" + folderToDelete))
				{
					ShowImage(null);
					Directory.Delete("Folders/" + folderToDelete, true);

					if(groupPanel.TabPages.Count > 1)
					{
						index = groupPanel.TabPages[folderToDelete].TabIndex;
						groupPanel.TabPages.Remove(index);
						listBox.Show();
						index = groupPanel.SelectedIndex;
						folderName = groupPanel.TabPages[index].Text;
						listBox.Show();
						LoadListBox(folderName);
						listBox.Refresh();
						groupPanel.Refresh();
						
						if(speechEnabled)
						{	
							RebuildGrammar();
							return;
						}
					}
					else
					{
						listBox.Items.Clear();
						groupPanel.TabPages.Clear();
						groupPanel.Refresh();
						ShowImage(null);
					}
				}
			}
		}//end method  deleteUserFolders
		
		/// <summary>
		/// Drops the first 6 characters, "delete", then lower-cases and trims, e.g. "delete summer
		/// folder" becomes "summer folder".
		/// </summary>
		private void deleteSpokenFolder(string spokenFolderName)
		{
			string folderName = spokenFolderName.Substring(6, spokenFolderName.Length-6);
			folderName = folderName.ToLower();
			folderName = folderName.Trim();
			deleteUserFolders(folderName);
		}
		
		/// <summary>
		/// Fills listBox from the freshly read table and selects the first entry, which shows that
		/// image through listBox_SelectedIndexChanged.
		/// </summary>
		private void ReadImageDataFromXML()
		{
			DataTable dataTable = imageDataset.Tables["Image"];
			DataView dataView = new DataView(dataTable);
			int counter = 0;
			for(;counter < dataView.Count; counter++)
			{
				if(dataView.Count > 0)
				{
					DataRowView dataRowView = dataView[counter];
					string listImageName = dataRowView["ImageName"].ToString();
					listBox.Items.Add(listImageName);
					// Each rebuild covers the whole table, so the grammar matches the list after
					// the last pass.
					RebuildGrammar();
				}
			}
			if(listBox.Items.Count > 0)
			{
				listBox.SetSelected(0,true);
			}
		}

		private void deleteSpokenImage(string spokenImageName)
		{
			// For "delete cat image" (16 characters), cutting 5 leaves "delete cat ", and skipping
			// 6 leaves " cat ", which deleteImage trims to "cat".
			string imageOnlyName = spokenImageName.Substring(0,spokenImageName.Length-5);
			imageOnlyName = imageOnlyName.Substring(6);
			try
			{
				int index = listBox.FindString(imageOnlyName);
				listBox.SelectedIndex = index;
				deleteImage(imageOnlyName.Trim());
			}
			catch(Exception)
			{}
		}
		#endregion
		#region  speech

		/// <summary>
		/// Trivial wrapper, but user calls don't need to know IDs
		/// </summary>
		///
		private void speekEnglish(string text)
		{
			// Recognition stays off while the character speaks and for 100 ms per character
			// afterwards, e.g. 2 s for 20 characters.
			DisableSpeech();
			EnglishCharacter.Speak(text,null);
			Thread.Sleep(text.Length*100);
			EnableSpeech();
		}
		#endregion 
		
		/// <summary>
		/// Rotates the shown image 90° clockwise and refits it; with no image, the exception is
		/// swallowed.
		/// </summary>
		private void RotateRight()
		{
			try 
			{
				Image image=pictureBox.Image;
				image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
				DrawToScale(image);
			}
			catch(Exception)
			{}
		}
		private void RotateLeft()
		{
			try 
			{
				Image image=pictureBox.Image;
				image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
				DrawToScale(image);
			}
			catch(Exception)
			{}
		}
		
		/// <summary>
		/// Scales an image to fit pictureBox while keeping its aspect ratio, and shows the result
		/// as a new bitmap.
		/// </summary>
		private void DrawToScale(System.Drawing.Image bmp) 
		{	
			Rectangle bounds = pictureBox.ClientRectangle;

			// Fit image to client area.
			SizeF size = new SizeF( bmp.Width / bmp.HorizontalResolution,
				bmp.Height / bmp.VerticalResolution );
			// Size is first taken in inches (pixels over dpi), then scaled by the tighter of the
			// two ratios. For example, 1200×900 px at 300 dpi is 4×3 in; a 668×556 area gives
			// min(167, 185.3) = 167, so the result is 668×501.
			float scale = Math.Min( bounds.Width / size.Width,
				bounds.Height / size.Height );
			size.Width *= scale;
			size.Height *= scale;
	
			pictureBox.Image =  new Bitmap( bmp, size.ToSize() );
		}

		/// <summary>
		/// Moves the shared listBox onto the newly selected folder's tab and reloads that folder's
		/// table; on any failure, the first tab is selected.
		/// </summary>
		private void groupPanel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int selectedIndex = groupPanel.SelectedIndex;
			try
			{
				string selectedFolderName = groupPanel.TabPages[selectedIndex].Text;
				if(Directory.Exists("Folders/" + selectedFolderName))
				{
					groupPanel.TabPages[selectedFolderName].AddControl(listBox);
					LoadListBox(selectedFolderName);
					listBox.Show();
					listBox.Refresh();
					groupPanel.Refresh();
				}
			}
			catch(Exception)
			{
				groupPanel.SelectedIndex = 0;
			}
		}

		#region Internet
		/// <summary>
		/// Fetches up to 100 result pages for the search text. Every image linked from a page is
		/// saved into the selected folder, shown, and added to the table and list.
		/// </summary>
		private void StartDownloading()
		{
			string url = "http://images.google.com/images?hl=en&lr=&ie=UTF-8&oe=UTF-8&safe=off&q=";
			string urlNext = "http://images.google.com/images?q=SEARCH&svnum=10&hl=en&lr=&ie=UTF-8&oe=UTF-8&safe=off&start=SET&sa=N";
			InProgress = true;
			string searchString = "";
			// This runs on DownloadThread, so the window's controls and the image table are
			// read and changed on the window's thread through Invoke, as FileSearch's Search does.
			this.Invoke(new MethodInvoker(delegate { searchString = searchText.Text.Trim(); }));
			
			int page = 0;
			int setValue = 0;
			while(page < 100)
			{
				page = page + 1;
				
				this.Invoke(new MethodInvoker(delegate
				{
					progressBar.Value = 0;
					progressBar.Refresh();
				}));
				ArrayList images = new ArrayList(); 
				if(page == 1)
				{
					images = GetImagesFromGoogle(url + searchString.Replace(" ","+"));
				}
				else
				{
					// Later pages use the paged address with the offset raised by 20 each time, so
					// page 2 starts at 20 and page 3 at 40.
					setValue = setValue + 20;
					String urlToDownload = urlNext.Replace("SEARCH", searchString.Replace(" ","+")).Replace("SET",setValue.ToString());
					images = GetImagesFromGoogle(urlToDownload);
				}
				ArrayList localImagesFileName = new ArrayList();
			
				int counter = 0;
				foreach (string img in images)
				{
					counter++;
					// The step grows with each image, so n images add 1+2+…+n;
					// ProgressBar.Increment stops at Maximum.
					this.Invoke(new MethodInvoker(delegate { progressBar.Increment(counter); }));
					Stream stream = null;
					try
					{
						stream = new WebClient().OpenRead(img);
						// The local file name is the URL text after the last '/' or '\', so the
						// file stays in the selected folder.
						String fileName = Path.GetFileName(img.Substring(img.LastIndexOf('/') + 1).Replace('\\', '/'));
						byte[] buffer = new byte[0x1000];
						String selectedTabPage = "";
						this.Invoke(new MethodInvoker(delegate
						{
							int sel = groupPanel.SelectedIndex;
							selectedTabPage = groupPanel.TabPages[sel].Text;
						}));
						String fileNameWithFolder = "Folders/" + selectedTabPage + "/" + fileName;

						if(!File.Exists(fileNameWithFolder))
						{
							using (FileStream outStream = File.Create(fileNameWithFolder))
							{
								int c;
								while ((c = stream.Read(buffer, 0, buffer.Length)) > 0)
								{
									outStream.Write(buffer, 0, c);
								}
							}
						}
						stream.Close();
						Image image = Image.FromFile(fileNameWithFolder, true);
						this.Invoke(new MethodInvoker(delegate
						{
							ShowImage(image);
							pictureBox.Refresh();
						}));

						Thread.Sleep(200);

						String imageName = Path.GetFileNameWithoutExtension(fileNameWithFolder);
						
						this.Invoke(new MethodInvoker(delegate
						{
							DataTable dataTable = imageDataset.Tables["Image"];
						
							DataRow dataRow = dataTable.NewRow();
							dataRow["ImageName"] = imageName;
							dataRow["ImageFile"] = fileNameWithFolder;
							dataRow["ImageDescription"] = "";
							// A name already in the table makes Rows.Add throw; Invoke rethrows
							// that on this thread, where the empty catch skips the image.
							dataTable.Rows.Add(dataRow);
						
							imageDataset.WriteXml(startUpPath + "Folders/" + selectedTabPage + "/imagedata.xml");
						
							listBox.Items.Add(imageName);
							if(speechEnabled)
							{
								RebuildGrammar(); 
							}
							listBox.Refresh();
							groupPanel.Refresh();
						}));
					}
					catch
					{
					}
					finally
					{
						// Closed also when the file cannot be written, so no connection is left open.
						if(stream != null)
						{
							stream.Close();
						}
					}
				}
				// Fills the bar at the end of each page; the next page resets it to 0.
				this.Invoke(new MethodInvoker(delegate { progressBar.Increment(progressBar.Maximum); }));
			}//while
		}//end StartDownloading


		//Starts downloading from the Internet asynchronously
		private void buttonStart_Click(object sender, System.EventArgs e)
		{
			progressBar.Value = 0;
			progressBar.Visible = true;

			// Each click starts a new thread, and DownloadThread then refers only to the newest
			// one.
			DownloadThread = new Thread( new ThreadStart( StartDownloading ) );
			DownloadThread.Start();
		}//end  buttonStart_Click


		/// <summary>
		/// Returns the page text, or "" when the address could not be opened.
		/// </summary>
		public string GetHtml(string url)
		{
			Stream stream = GetStreamFromUrl(url);
			if(stream == null)
			{
				return "";
			}
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}//end  GetHtml

		/// <summary>
		/// On any failure, the character speaks a notice, the calling thread waits 150 ms per
		/// character of it, and null is returned.
		/// </summary>
		public Stream GetStreamFromUrl(string url)
		{
			try
			{
				return new WebClient().OpenRead(url);
			}
			catch 
			{
				string speechText = "You need to have internet connection to access this feature";
				EnglishCharacter.Speak(speechText, null);
				Thread.Sleep(speechText.Length*150);
				return null;
			}
		}//end  GetStreamFromUrl

		/// <summary>
		/// Collects the src value of each img tag that contains "/images?", prefixed with the
		/// search host. An empty page gives an empty list.
		/// </summary>
		public ArrayList GetImagesFromGoogle(string url)
		{
			urlList = new ArrayList();
			
			string html = GetHtml(url);
			if(html.Trim().Length == 0)
			{
				return urlList;
			}

			// Group 1 captures the src value without quotes; IgnorePatternWhitespace makes the
			// spaces in the pattern insignificant, and \s* matches the real whitespace.
			string regex = @"< \s* img [^\>]* src \s* = \s* [\""\']? ( [^\""\'\s>]* )" ;
			RegexOptions options = 
				RegexOptions.IgnoreCase |
				RegexOptions.IgnorePatternWhitespace;
			
			Regex rex = new Regex( regex, options );
			MatchCollection matches = rex.Matches(html);

			foreach (Match match in matches) 
			{
				if(match.Groups[1].Value.IndexOf("/images?") != -1)
				{
					String imageLink = "http://images.google.com" + match.Groups[1].Value;
					urlList.Add(imageLink);
				}
			}
			return urlList;
		}//end  GetImageFromGoogle

		private void buttonStop_Click(object sender, System.EventArgs e)
		{
			if(InProgress && DownloadThread != null)
			{
				// Abort raises ThreadAbortException inside StartDownloading, whose finally closes
				// any open stream.
				DownloadThread.Abort();
				// Once Join returns, the thread makes no more Invoke calls on the window.
				DownloadThread.Join();
			}
		}//end  buttonStop_Click

		private void Photos_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The download thread is a foreground thread and would keep the process alive.
			buttonStop_Click(sender, e);
		}
		#endregion

		private void menuCreateFolder_Click(object sender, System.EventArgs e)
		{
			createUserFolders();
		}

		private void menuDeleteFolder_Click(object sender, System.EventArgs e)
		{
			deleteUserFolders("");
		}

		private void menuVoiceCommands_Click(object sender, System.EventArgs e)
		{
			ViewVoiceCommands();
		}

		/// <summary>
		/// Shows the voice command list modally, with recognition off until it closes; EnableSpeech
		/// then rebuilds the grammar.
		/// </summary>
		private void ViewVoiceCommands()
		{
			DisableSpeech();
			ShowVoiceCommands voiceCommandForm = new ShowVoiceCommands();
			voiceCommandForm.setApplicationName("PhotoAlbum");
			voiceCommandForm.ShowDialog();  
			voiceCommandForm.Close();
			EnableSpeech();
		}
	}//end  class Photos
}
