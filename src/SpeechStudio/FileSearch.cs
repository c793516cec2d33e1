/*
 * Runs a single Windows Forms window that finds files below a configured root folder, shows the
 * chosen file in a viewer picked by its extension, reads text aloud through an agent character,
 * plays media through a filter graph and acts on spoken commands. A search runs on its own thread,
 * which walks the folders recursively and sends each match back to the UI thread through Invoke,
 * where it gets a shell icon and a list entry. Each recognized phrase is written into a hidden
 * rich text box, and that box's TextChanged handler either runs a built-in command or looks the
 * phrase up among the rows of Recording.xml, the same file RebuildGrammar loads into the
 * recognizer's rule. Reading aloud runs on one of four threads, each with its own in-progress flag
 * that StopReading checks before aborting it. Playback state is held in m_CurrentStatus and in the
 * filter-graph interface fields, which OpenMovie, CleanUp, the toolbar, WndProc and the timer all
 * read or change.
 */
namespace SpeechStudio
{
    /// <summary>
    /// Uses speech to guide a user to  various locations, allows them to read
    /// a file by listing the location, videos on demand, ie user request a video
    /// Voice commands etc
    /// </summary>
    using AgentObjects;
    using System;
    using System.IO;
    using System.Threading;
    using System.Text.RegularExpressions;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using QuartzTypeLib;
    using SpeechLib;
    using Salamander.Windows.Forms ;

    public partial class FileSearch : System.Windows.Forms.Form
    {
        /// <summary>
        /// Matches AddListBoxItem so that the search thread can hand each found path to the UI
        /// thread through Invoke.
        /// </summary>
        public delegate void AddListBoxItemDelegate(string Text);

        /// <summary>
        /// Receives recognized phrases. Its TextChanged handler dispatches them, and the designer
        /// gives it the same fore and back colour at 16 by 24 pixels, so it is in practice hidden.
        /// </summary>
        private RichTextBox	showSpeechText;
        private Thread SearchThread=null;				// Thread for search operation
        /// <summary>
        /// Written on the UI thread before the search thread starts and read by Search. A
        /// comma-separated value such as "*.txt, *.doc" becomes two patterns in GetFiles.
        /// </summary>
        private string SearchPattern="";				// Search string, entered by user
        private ArrayList Dirs=new ArrayList();			// Start directories, entered by the user
        /// <summary>
        /// Recognition context whose State is switched by EnableSpeech and DisableSpeech.
        /// DisableSpeech touches it only once speechInitialized is true.
        /// </summary>
        private SpSharedRecoContext objRecoContext=null;
        private ISpeechRecoGrammar grammar=null;
        /// <summary>
        /// Rule that RebuildGrammar clears and refills with one word transition per command phrase.
        /// </summary>
        private ISpeechGrammarRule ruleListItems;
        /// <summary>
        /// Reassigned from Recording.xml by both RebuildGrammar and the phrase handler, and
        /// disposed after each use, so it holds no lasting state.
        /// </summary>
        private RecordDataset records;
        /// <summary>
        /// While false, RebuildGrammar returns false without touching the grammar.
        /// </summary>
        private bool speechEnabled=false;
        /// <summary>
        /// Chooses between the two paths in EnableSpeech: InitializeSpeech while false,
        /// RebuildGrammar once true.
        /// </summary>
        private bool speechInitialized=false;
        /// <summary>
        /// Each reader thread pairs with one of the flags below. StopReading aborts a thread only
        /// when its flag is also set.
        /// </summary>
        private Thread readWordThread=null;
        private Thread readTextThread=null;
        private Thread readHTMLThread=null;
        private Thread readClipBoardThread=null;
        /// <summary>
        /// True while Search runs. The Stop button and form closing abort the search thread only
        /// when it is set.
        /// </summary>
        private bool InProgress=false;
        private bool WordInProgress=false;
        private bool TextInProgress=false;
        private bool HTMLInProgress=false;
        private bool ClipboardInProgress=false;
        /// <summary>
        /// Hosts the agent. loadAgent loads a character into it under the ID "EnglishCharacterID",
        /// and unloadAgent removes it again.
        /// </summary>
        private AxAgentObjects.AxAgent axAgent;
        /// <summary>
        /// Replaced on every loadAgent call. The reader methods use it from their worker threads.
        /// </summary>
        private AgentObjects.IAgentCtlCharacterEx EnglishCharacter;

        /// <summary>
        /// Running count of matches shown in fileCount. AddListBoxItem increments it on the UI
        /// thread, and SearchNowButton_Click resets it to zero.
        /// </summary>
        private int filesFound=0;
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set by the two radio buttons. When true only final recognitions reach showSpeechText,
        /// and when false only hypotheses do.
        /// </summary>
        private bool useSpeechRecognisation=true;

        [DllImport("user32.dll", EntryPoint="keybd_event")]
        public static extern int keybd_event(
            byte ch,
            byte scan,
            int flag,
            int info); 
		
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox pictureBox;
        private AxSHDocVw.AxWebBrowser axWebBrowser;
        private System.Windows.Forms.RichTextBox FileContentsRichTextBox;
        private System.Windows.Forms.GroupBox groupBoxSpeechType;
        private System.Windows.Forms.RadioButton radioButtonHypothesis;
        private System.Windows.Forms.RadioButton radioButtonRecognisation;
        /// <summary>
        /// Holds one small shell icon per found file, in the order the files were added.
        /// </summary>
        private System.Windows.Forms.ImageList imageList2;
        /// <summary>
        /// Buffer that SHGetFileInfo fills for each found file. It is reused for every call.
        /// </summary>
        private SHFILEINFO shinfo=new SHFILEINFO();
        private Fenvilia.WordControl.WordControl wordControl;
        private System.Windows.Forms.TextBox urlTexBox;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label fileCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox FileNameTextBox;
        private System.Windows.Forms.Button StopSearchButton;
        private System.Windows.Forms.Button SearchNowButton;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;

        private Salamander.Windows.Forms.CollapsiblePanelBar collapsiblePanelBar1;
        private Salamander.Windows.Forms.CollapsiblePanel collapsiblePanel1;
        private Salamander.Windows.Forms.CollapsiblePanel collapsiblePanel2;
        private System.Windows.Forms.LinkLabel linkRead;
        private System.Windows.Forms.LinkLabel linkStopReading;
        private System.Windows.Forms.LinkLabel linkToWave;
        private System.Windows.Forms.LinkLabel linkShutdown;
        private System.Windows.Forms.LinkLabel linkRecord;
        private System.Windows.Forms.LinkLabel linkViewCommands;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.StatusBarPanel statusBarPanel1;
        private System.Windows.Forms.StatusBarPanel statusBarPanel2;
        private System.Windows.Forms.StatusBarPanel statusBarPanel3;
        private System.Windows.Forms.PictureBox directPanel;
        private System.Windows.Forms.Timer timer1;

        //WINDOWS MEDIA FILES STUFF
        private enum MediaStatus
        {
            /// <summary>
            /// State before any media file is opened. UpdateToolBar disables all three buttons in
            /// this state, and the status bar shows "Stopped".
            /// </summary>
            None = 0,
            Stopped,
            Paused,
            Running
        };

        /// <summary>
        /// Decides whether a recorded command is a web address. It does so only when the Process
        /// column, trimmed, is exactly "website" (case-sensitive); an empty value gives false.
        /// </summary>
        private bool validateWebsite(string process)
        {
            if(process.Trim().Length == 0)
                return false;

            if(process.Trim().Equals("website"))
                return true;

            return false;
        }

        /// <summary>
        /// Decides whether a recorded command runs a program. The extension must be exactly ".exe",
        /// so "notepad.exe" returns true but "NOTEPAD.EXE" returns false.
        /// </summary>
        private bool validateProcess(string process)
        {
            if(process.Trim().Length == 0)
                return false;

            string ext=Path.GetExtension(process);
            if(ext.Equals(".exe")) 
                return true;

            return false;
        }

        private bool validateFileName(string file)
        {
            if(file.Trim().Length == 0)
                return false;

            if(file.Substring(0,1).Equals("*")) 
                return false;

            string ext=Path.GetExtension(file);
            if(ext.Equals(".exe")) 
                return false;

            return true;
        }

        /// <summary>
        /// Marks a recorded FileName as a search pattern. "*.mp3" returns true and starts a search,
        /// while "notes.txt" returns false and is opened directly.
        /// </summary>
        private bool validateSearchType(string file)
        {
            if(file.Trim().Length == 0)
                return false;

            if(file.Substring(0,1).Equals("*")) 
                return true;

            return false;
        }

        /// <summary>
        /// WM_GRAPHNOTIFY is the private message that OpenMovie asks the filter graph to post to
        /// this window. WndProc drains the graph's event queue when it arrives.
        /// </summary>
        private const int WM_APP = 0x8000;
        private const int WM_GRAPHNOTIFY = WM_APP + 1;
        /// <summary>
        /// Event code the graph reports when playback reaches the end of the stream.
        /// </summary>
        private const int EC_COMPLETE = 0x01;
        /// <summary>
        /// Together with WS_CLIPCHILDREN, this makes the video window a child drawn inside
        /// directPanel.
        /// </summary>
        private const int WS_CHILD = 0x40000000;
        private const int WS_CLIPCHILDREN = 0x02000000;

        /// <summary>
        /// The fields below are all views of this one filter-graph object, obtained by casting in
        /// OpenMovie. CleanUp sets every one of them back to null.
        /// </summary>
        private FilgraphManager m_objFilterGraph = null;
        private IBasicAudio m_objBasicAudio = null;
        private IVideoWindow m_objVideoWindow = null;
        private IMediaEvent m_objMediaEvent = null;
        private IMediaEventEx m_objMediaEventEx = null;
        private IMediaPosition m_objMediaPosition = null;
        private IMediaControl m_objMediaControl = null;
        /// <summary>
        /// Drives both UpdateToolBar and UpdateMediaStatusBar. The timer refreshes the time display
        /// only while it is Running.
        /// </summary>
        private MediaStatus m_CurrentStatus = MediaStatus.None;

	
        /// <summary>
        /// Next free slot in imageList2. Neither this counter nor imageList2 is reset between
        /// searches, so item n keeps pointing at the nth icon added.
        /// </summary>
        private int imageIndex=0;

        /// <summary>
        /// With no media opened, the status is None, so UpdateMediaStatusBar shows "Stopped" and
        /// zero times. The media toolbar stays hidden until a media file is picked.
        /// </summary>
        public FileSearch()
        {
            InitializeComponent();
            statusBar1.ShowPanels=true;

            UpdateMediaStatusBar();
            toolBar1.Visible = false;
            panel1.Visible = false;
            
            // Starts the icon list empty so that its indexes line up with imageIndex, which starts
            // at 0.
            imageList2.Images.Clear();

        }

        /// <summary>
        /// Disposes the designer's component container, which owns the image lists and the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout. pictureBox, wordControl, FileContentsRichTextBox, axWebBrowser and
        /// directPanel all sit in the same area, and openSelectedFile toggles their Visible flags
        /// so that one shows at a time. timer1 is enabled with the default 100 ms interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileSearch));
            this.showSpeechText = new System.Windows.Forms.RichTextBox();
            this.axAgent = new AxAgentObjects.AxAgent();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.directPanel = new System.Windows.Forms.PictureBox();
            this.collapsiblePanelBar1 = new Salamander.Windows.Forms.CollapsiblePanelBar();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.collapsiblePanel2 = new Salamander.Windows.Forms.CollapsiblePanel();
            this.fileCount = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.FileNameTextBox = new System.Windows.Forms.TextBox();
            this.StopSearchButton = new System.Windows.Forms.Button();
            this.SearchNowButton = new System.Windows.Forms.Button();
            this.collapsiblePanel1 = new Salamander.Windows.Forms.CollapsiblePanel();
            this.linkViewCommands = new System.Windows.Forms.LinkLabel();
            this.linkShutdown = new System.Windows.Forms.LinkLabel();
            this.linkToWave = new System.Windows.Forms.LinkLabel();
            this.linkRecord = new System.Windows.Forms.LinkLabel();
            this.linkStopReading = new System.Windows.Forms.LinkLabel();
            this.linkRead = new System.Windows.Forms.LinkLabel();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.urlTexBox = new System.Windows.Forms.TextBox();
            this.wordControl = new Fenvilia.WordControl.WordControl();
            this.groupBoxSpeechType = new System.Windows.Forms.GroupBox();
            this.radioButtonRecognisation = new System.Windows.Forms.RadioButton();
            this.radioButtonHypothesis = new System.Windows.Forms.RadioButton();
            this.FileContentsRichTextBox = new System.Windows.Forms.RichTextBox();
            this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.axAgent)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBar1)).BeginInit();
            this.collapsiblePanelBar1.SuspendLayout();
            this.collapsiblePanel2.SuspendLayout();
            this.collapsiblePanel1.SuspendLayout();
            this.groupBoxSpeechType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
            this.SuspendLayout();
            // 
            // showSpeechText
            // 
            this.showSpeechText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.showSpeechText.BackColor = System.Drawing.SystemColors.Control;
            this.showSpeechText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.showSpeechText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.showSpeechText.ForeColor = System.Drawing.SystemColors.Control;
            this.showSpeechText.Location = new System.Drawing.Point(552, 16);
            this.showSpeechText.Name = "showSpeechText";
            this.showSpeechText.Size = new System.Drawing.Size(16, 24);
            this.showSpeechText.TabIndex = 14;
            this.showSpeechText.Text = "";
            this.showSpeechText.TextChanged += new System.EventHandler(this.showSpeechText_TextChanged);
            // 
            // axAgent
            // 
            this.axAgent.ContainingControl = this;
            this.axAgent.Enabled = true;
            this.axAgent.Location = new System.Drawing.Point(896, 8);
            this.axAgent.Name = "axAgent";
            this.axAgent.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAgent.OcxState")));
            this.axAgent.Size = new System.Drawing.Size(32, 32);
            this.axAgent.TabIndex = 21;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.SystemColors.ActiveCaption;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.directPanel);
            this.groupBox1.Controls.Add(this.collapsiblePanelBar1);
            this.groupBox1.Controls.Add(this.buttonBrowse);
            this.groupBox1.Controls.Add(this.urlTexBox);
            this.groupBox1.Controls.Add(this.wordControl);
            this.groupBox1.Controls.Add(this.groupBoxSpeechType);
            this.groupBox1.Controls.Add(this.FileContentsRichTextBox);
            this.groupBox1.Controls.Add(this.axWebBrowser);
            this.groupBox1.Controls.Add(this.pictureBox);
            this.groupBox1.Controls.Add(this.axAgent);
            this.groupBox1.Controls.Add(this.showSpeechText);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(-8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(888, 656);
            this.groupBox1.TabIndex = 30;
            this.groupBox1.TabStop = false;
            
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.toolBar1);
            this.panel1.Location = new System.Drawing.Point(776, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(72, 24);
            this.panel1.TabIndex = 49;
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                                this.toolBarButton1,
                                                                                                this.toolBarButton2,
                                                                                                this.toolBarButton3});
            this.toolBar1.Divider = false;
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(72, 26);
            this.toolBar1.TabIndex = 0;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.ImageIndex = 1;
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.ImageIndex = 0;
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.ImageIndex = 2;
            // 
            // directPanel
            // 
            this.directPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.directPanel.Location = new System.Drawing.Point(288, 48);
            this.directPanel.Name = "directPanel";
            this.directPanel.Size = new System.Drawing.Size(592, 600);
            this.directPanel.TabIndex = 48;
            this.directPanel.TabStop = false;
            this.directPanel.Resize += new System.EventHandler(this.movies_OnResize);
            // 
            // collapsiblePanelBar1
            // 
            this.collapsiblePanelBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.collapsiblePanelBar1.BackColor = System.Drawing.Color.CornflowerBlue;
            this.collapsiblePanelBar1.Border = 8;
            this.collapsiblePanelBar1.Controls.Add(this.listView1);
            this.collapsiblePanelBar1.Controls.Add(this.collapsiblePanel2);
            this.collapsiblePanelBar1.Controls.Add(this.collapsiblePanel1);
            this.collapsiblePanelBar1.Location = new System.Drawing.Point(8, 8);
            this.collapsiblePanelBar1.Name = "collapsiblePanelBar1";
            this.collapsiblePanelBar1.Size = new System.Drawing.Size(272, 640);
            this.collapsiblePanelBar1.Spacing = 8;
            this.collapsiblePanelBar1.TabIndex = 47;
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.listView1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                                this.columnHeader1});
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.listView1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(8, 216);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(256, 416);
            this.listView1.SmallImageList = this.imageList2;
            this.listView1.StateImageList = this.imageList2;
            this.listView1.TabIndex = 2;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "FileName(s)";
            this.columnHeader1.Width = 127;
            // 
            // imageList2
            // 
            this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // collapsiblePanel2
            // 
            this.collapsiblePanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.collapsiblePanel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
            this.collapsiblePanel2.Controls.Add(this.fileCount);
            this.collapsiblePanel2.Controls.Add(this.label2);
            this.collapsiblePanel2.Controls.Add(this.FileNameTextBox);
            this.collapsiblePanel2.Controls.Add(this.StopSearchButton);
            this.collapsiblePanel2.Controls.Add(this.SearchNowButton);
            this.collapsiblePanel2.EndColour = System.Drawing.Color.FromArgb(((System.Byte)(199)), ((System.Byte)(212)), ((System.Byte)(247)));
            this.collapsiblePanel2.Image = null;
            this.collapsiblePanel2.Location = new System.Drawing.Point(8, 192);
            this.collapsiblePanel2.MyContainer = null;
            this.collapsiblePanel2.Name = "collapsiblePanel2";
            this.collapsiblePanel2.PanelState = Salamander.Windows.Forms.PanelState.Expanded;
            this.collapsiblePanel2.Size = new System.Drawing.Size(256, 168);
            this.collapsiblePanel2.StartColour = System.Drawing.Color.White;
            this.collapsiblePanel2.TabIndex = 1;
            this.collapsiblePanel2.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.collapsiblePanel2.TitleFontColour = System.Drawing.Color.Navy;
            this.collapsiblePanel2.TitleText = "Search Files";
            // 
            // fileCount
            // 
            this.fileCount.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.fileCount.Location = new System.Drawing.Point(80, 120);
            this.fileCount.Name = "fileCount";
            this.fileCount.Size = new System.Drawing.Size(100, 16);
            this.fileCount.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(24, 120);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 16);
            this.label2.TabIndex = 16;
            this.label2.Text = "Results";
            // 
            // FileNameTextBox
            // 
            this.FileNameTextBox.Location = new System.Drawing.Point(8, 40);
            this.FileNameTextBox.Name = "FileNameTextBox";
            this.FileNameTextBox.Size = new System.Drawing.Size(232, 20);
            this.FileNameTextBox.TabIndex = 15;
            this.FileNameTextBox.Text = "";
            // 
            // StopSearchButton
            // 
            this.StopSearchButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.StopSearchButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.StopSearchButton.Location = new System.Drawing.Point(128, 72);
            this.StopSearchButton.Name = "StopSearchButton";
            this.StopSearchButton.Size = new System.Drawing.Size(104, 23);
            this.StopSearchButton.TabIndex = 14;
            this.StopSearchButton.Text = "Stop";
            this.StopSearchButton.Click += new System.EventHandler(this.StopSearchButton_Click);
            // 
            // SearchNowButton
            // 
            this.SearchNowButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.SearchNowButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.SearchNowButton.Location = new System.Drawing.Point(16, 72);
            this.SearchNowButton.Name = "SearchNowButton";
            this.SearchNowButton.Size = new System.Drawing.Size(104, 23);
            this.SearchNowButton.TabIndex = 13;
            this.SearchNowButton.Text = "Search";
            this.SearchNowButton.Click += new System.EventHandler(this.SearchNowButton_Click);
            // 
            // collapsiblePanel1
            // 
            this.collapsiblePanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.collapsiblePanel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
            this.collapsiblePanel1.Controls.Add(this.linkViewCommands);
            this.collapsiblePanel1.Controls.Add(this.linkShutdown);
            this.collapsiblePanel1.Controls.Add(this.linkToWave);
            this.collapsiblePanel1.Controls.Add(this.linkRecord);
            this.collapsiblePanel1.Controls.Add(this.linkStopReading);
            this.collapsiblePanel1.Controls.Add(this.linkRead);
            this.collapsiblePanel1.EndColour = System.Drawing.Color.FromArgb(((System.Byte)(199)), ((System.Byte)(212)), ((System.Byte)(247)));
            this.collapsiblePanel1.Image = null;
            this.collapsiblePanel1.Location = new System.Drawing.Point(8, 8);
            this.collapsiblePanel1.MyContainer = null;
            this.collapsiblePanel1.Name = "collapsiblePanel1";
            this.collapsiblePanel1.PanelState = Salamander.Windows.Forms.PanelState.Expanded;
            this.collapsiblePanel1.Size = new System.Drawing.Size(256, 176);
            this.collapsiblePanel1.StartColour = System.Drawing.Color.White;
            this.collapsiblePanel1.TabIndex = 0;
            this.collapsiblePanel1.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.collapsiblePanel1.TitleFontColour = System.Drawing.Color.Navy;
            this.collapsiblePanel1.TitleText = "Reading And Recording";
            // 
            // linkViewCommands
            // 
            this.linkViewCommands.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkViewCommands.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkViewCommands.Location = new System.Drawing.Point(24, 128);
            this.linkViewCommands.Name = "linkViewCommands";
            this.linkViewCommands.Size = new System.Drawing.Size(152, 16);
            this.linkViewCommands.TabIndex = 23;
            this.linkViewCommands.TabStop = true;
            this.linkViewCommands.Text = "Open Voice Commands";
            this.linkViewCommands.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkViewCommands_LinkClicked);
            // 
            // linkShutdown
            // 
            this.linkShutdown.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkShutdown.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkShutdown.Location = new System.Drawing.Point(24, 152);
            this.linkShutdown.Name = "linkShutdown";
            this.linkShutdown.Size = new System.Drawing.Size(136, 16);
            this.linkShutdown.TabIndex = 22;
            this.linkShutdown.TabStop = true;
            this.linkShutdown.Text = "Shutdown";
            this.linkShutdown.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkShutdown_Click);
            // 
            // linkToWave
            // 
            this.linkToWave.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkToWave.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkToWave.Location = new System.Drawing.Point(24, 104);
            this.linkToWave.Name = "linkToWave";
            this.linkToWave.Size = new System.Drawing.Size(136, 19);
            this.linkToWave.TabIndex = 21;
            this.linkToWave.TabStop = true;
            this.linkToWave.Text = "Text To Wave";
            this.linkToWave.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkToWave_Click);
            // 
            // linkRecord
            // 
            this.linkRecord.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkRecord.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkRecord.Location = new System.Drawing.Point(24, 80);
            this.linkRecord.Name = "linkRecord";
            this.linkRecord.Size = new System.Drawing.Size(168, 19);
            this.linkRecord.TabIndex = 20;
            this.linkRecord.TabStop = true;
            this.linkRecord.Text = "Record Voice Commands";
            this.linkRecord.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRecord_Click);
            // 
            // linkStopReading
            // 
            this.linkStopReading.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkStopReading.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkStopReading.Location = new System.Drawing.Point(24, 56);
            this.linkStopReading.Name = "linkStopReading";
            this.linkStopReading.Size = new System.Drawing.Size(100, 19);
            this.linkStopReading.TabIndex = 19;
            this.linkStopReading.TabStop = true;
            this.linkStopReading.Text = "Stop Reading";
            this.linkStopReading.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkStopRead_Click);
            // 
            // linkRead
            // 
            this.linkRead.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkRead.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkRead.Location = new System.Drawing.Point(24, 32);
            this.linkRead.Name = "linkRead";
            this.linkRead.Size = new System.Drawing.Size(100, 16);
            this.linkRead.TabIndex = 18;
            this.linkRead.TabStop = true;
            this.linkRead.Text = "Read File";
            this.linkRead.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRead_Click);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonBrowse.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonBrowse.Location = new System.Drawing.Point(472, 16);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.TabIndex = 46;
            this.buttonBrowse.Text = "Browse";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // urlTexBox
            // 
            this.urlTexBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.urlTexBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.urlTexBox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.urlTexBox.Location = new System.Drawing.Point(296, 16);
            this.urlTexBox.Name = "urlTexBox";
            this.urlTexBox.Size = new System.Drawing.Size(168, 21);
            this.urlTexBox.TabIndex = 45;
            this.urlTexBox.Text = "";
            // 
            // wordControl
            // 
            this.wordControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.wordControl.BackColor = System.Drawing.SystemColors.ControlText;
            this.wordControl.Location = new System.Drawing.Point(288, 48);
            this.wordControl.Name = "wordControl";
            this.wordControl.Size = new System.Drawing.Size(592, 600);
            this.wordControl.TabIndex = 44;
            // 
            // groupBoxSpeechType
            // 
            this.groupBoxSpeechType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSpeechType.Controls.Add(this.radioButtonRecognisation);
            this.groupBoxSpeechType.Controls.Add(this.radioButtonHypothesis);
            this.groupBoxSpeechType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxSpeechType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBoxSpeechType.Location = new System.Drawing.Point(552, 8);
            this.groupBoxSpeechType.Name = "groupBoxSpeechType";
            this.groupBoxSpeechType.Size = new System.Drawing.Size(208, 32);
            this.groupBoxSpeechType.TabIndex = 41;
            this.groupBoxSpeechType.TabStop = false;
            // 
            // radioButtonRecognisation
            // 
            this.radioButtonRecognisation.Checked = true;
            this.radioButtonRecognisation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonRecognisation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioButtonRecognisation.Location = new System.Drawing.Point(104, 8);
            this.radioButtonRecognisation.Name = "radioButtonRecognisation";
            this.radioButtonRecognisation.Size = new System.Drawing.Size(96, 16);
            this.radioButtonRecognisation.TabIndex = 1;
            this.radioButtonRecognisation.TabStop = true;
            this.radioButtonRecognisation.Text = "Recognition";
            this.radioButtonRecognisation.CheckedChanged += new System.EventHandler(this.radioButtonRecognisation_CheckedChanged);
            // 
            // radioButtonHypothesis
            // 
            this.radioButtonHypothesis.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonHypothesis.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioButtonHypothesis.Location = new System.Drawing.Point(8, 8);
            this.radioButtonHypothesis.Name = "radioButtonHypothesis";
            this.radioButtonHypothesis.Size = new System.Drawing.Size(88, 16);
            this.radioButtonHypothesis.TabIndex = 0;
            this.radioButtonHypothesis.Text = "Hypothesis";
            this.radioButtonHypothesis.CheckedChanged += new System.EventHandler(this.radioButtonHypothesis_CheckedChanged);
            // 
            // FileContentsRichTextBox
            // 
            this.FileContentsRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.FileContentsRichTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.FileContentsRichTextBox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FileContentsRichTextBox.Location = new System.Drawing.Point(288, 56);
            this.FileContentsRichTextBox.Name = "FileContentsRichTextBox";
            this.FileContentsRichTextBox.ReadOnly = true;
            this.FileContentsRichTextBox.Size = new System.Drawing.Size(584, 584);
            this.FileContentsRichTextBox.TabIndex = 39;
            this.FileContentsRichTextBox.Text = "";
            // 
            // axWebBrowser
            // 
            this.axWebBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.axWebBrowser.ContainingControl = this;
            this.axWebBrowser.Enabled = true;
            this.axWebBrowser.Location = new System.Drawing.Point(288, 56);
            this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
            this.axWebBrowser.Size = new System.Drawing.Size(592, 584);
            this.axWebBrowser.TabIndex = 38;
            // 
            // pictureBox
            //
            this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox.BackColor = System.Drawing.SystemColors.ControlText;
            this.pictureBox.Location = new System.Drawing.Point(288, 56);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(592, 592);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabIndex = 36;
            this.pictureBox.TabStop = false;
            // 
            // statusBar1
            // 
            this.statusBar1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.statusBar1.Location = new System.Drawing.Point(0, 664);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                                this.statusBarPanel1,
                                                                                                this.statusBarPanel2,
                                                                                                this.statusBarPanel3});
            this.statusBar1.Size = new System.Drawing.Size(888, 22);
            this.statusBar1.TabIndex = 31;
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel1.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
            this.statusBarPanel1.Text = "statusBarPanel1";
            this.statusBarPanel1.Width = 500;
            // 
            // statusBarPanel2
            // 
            this.statusBarPanel2.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.statusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel2.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            this.statusBarPanel2.Text = "00:00:00";
            this.statusBarPanel2.Width = 58;
            // 
            // statusBarPanel3
            // 
            this.statusBarPanel3.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.statusBarPanel3.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel3.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            this.statusBarPanel3.Text = "00:00:00";
            this.statusBarPanel3.Width = 58;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FileSearch
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.CornflowerBlue;
            this.ClientSize = new System.Drawing.Size(888, 686);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FileSearch";
            this.Text = " File Search";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Load += new System.EventHandler(this.FileSearch_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axAgent)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBar1)).EndInit();
            this.collapsiblePanelBar1.ResumeLayout(false);
            this.collapsiblePanel2.ResumeLayout(false);
            this.collapsiblePanel1.ResumeLayout(false);
            this.groupBoxSpeechType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Hands both collapsible panels to the panel bar, which must happen before their states
        /// are set. It then collapses the reading panel, expands the search panel and starts
        /// speech.
        /// </summary>
        private void FileSearch_Load(object sender, System.EventArgs e)
        {
            collapsiblePanel1.MyContainer=collapsiblePanelBar1;
            collapsiblePanel1.PanelState=PanelState.Collapsed;
            collapsiblePanel2.MyContainer=collapsiblePanelBar1;
            collapsiblePanel2.PanelState=PanelState.Expanded;

            InitializeSpeech();
            pictureBox.Visible=false;
			
        }

        /// <summary>
        /// Writes into the first status panel, the same panel UpdateMediaStatusBar uses for
        /// "Running" or "Stopped", so the last writer wins.
        /// </summary>
        private void UpdateStatusBar(string Text)
        {
            statusBarPanel1.Text = Text;
        }	
		
        /// <summary>
        /// Lets the search thread update the status bar through Invoke.
        /// </summary>
        private delegate void UpdateStatusBarDelegate(string Text);
		
        // Perform the search in the start directory
        private void Search()
        {
            // Runs on SearchThread. Invoke blocks until the UI thread has shown the text.
            UpdateStatusBarDelegate d=new UpdateStatusBarDelegate(UpdateStatusBar);
            this.Invoke(d,new object[] { "Searching..." });
            InProgress=true;
            bool bCancel=false;
            try
            {
                // The search starts at the folder that SearchRoot in the .config names, C:\ by default.
                string Dir=System.Configuration.ConfigurationManager.AppSettings["SearchRoot"] ?? "C:\\";
                // Walks the whole tree below Dir. Each match is sent to the UI thread as soon as
                // it is found, not at the end.
                GetFiles(Dir,SearchPattern);
            }
            catch (Exception ex)
            {
                // Any exception lands here, including the one the Stop button raises by aborting
                // the thread, so an aborted search reports "Search cancelled".
                bCancel=true;
            }
            finally
            {
                // Runs on success, failure or abort alike. It clears the flag and re-enables the
                // Search button, using Invoke because the button belongs to the UI thread.
                InProgress=false;
                this.Invoke(new MethodInvoker(delegate { SearchNowButton.Enabled=true; }));
                this.Invoke(d,new object[] { bCancel ? "Search cancelled" : "Search completed" });
            }
        }

        // Called from main loop
        // Applies multiple search filters
        private void GetFiles(string RootDir,string Dir,string[] FileTypes)
        {
            // Two separate try blocks mean that an error while listing files skips the remaining
            // patterns for this folder but its subfolders are still visited, while an error
            // listing subfolders skips only that subtree. With the patterns {"*.txt","*.doc"},
            // each folder yields its .txt matches, then its .doc matches, then recursion.
            AddListBoxItemDelegate d=new AddListBoxItemDelegate(AddListBoxItem);
            // Catch errors
            try
            {
                // Loop through search patterns
                foreach(string Pattern in FileTypes)
                {
                    // Add files in current dirfectory
                    foreach(string FileName in Directory.GetFiles(Dir,Pattern))
                    {
                        // Invoke is synchronous, so the walk waits for each list entry to be
                        // added. A file that matches two patterns, as with "*.txt, *.*", is added
                        // once per pattern.
                        this.Invoke(d,new object[] { FileName});
                    }
                }
            }
            catch
            {
                // Ignore errors
            }
            // Catch errors
            try
            {
                // Look for subdirectories
                foreach(string SubDir in Directory.GetDirectories(Dir))
                {
                    // Recursive call, look in subdirectory
                    GetFiles(RootDir,SubDir,FileTypes);
                }
            }
            catch
            {
                // Ignore errors
            }
        }

        // Called from main thread/search thread
        // Splits search pattern into multiple patterns
        public void GetFiles(string Dir,string SearchPattern)
        {
            // The regex tool can split a string into an array of strings given the
            // delimiter. In this case, the delimiter is a comma.
            Regex rx=new Regex(",");
            // Split and store results in FileTypes
            string[] FileTypes=rx.Split(SearchPattern);

            // Catch empty patterns
            if(FileTypes.Length==0)
            {
                FileTypes=new string[] {  "" };
            }

            // Trims each piece, so "*.txt , *.doc" becomes "*.txt" and "*.doc".
            for(int i=0;i<FileTypes.Length;i++)
            {
                // Trim off spaces
                FileTypes[i]=FileTypes[i].Trim();
            }
            // Start search in the specified directory
            GetFiles(Dir,Dir,FileTypes);

        }

        /// <summary>
        /// Reads the whole file into one string. Error is set only when opening throws an
        /// IOException, and the returned text is then empty. An UnauthorizedAccessException is not
        /// an IOException, so it reaches the caller.
        /// </summary>
        public string GetFileText(string FileName,out bool Error)
        {
            string text="";
            FileInfo fileinfo=new FileInfo(FileName);
            FileStream filestream=null;
            StreamReader streamreader=null;

            Error=false;
            try
            {
                filestream=fileinfo.OpenRead();
                streamreader=new StreamReader(filestream);
            }
            catch (IOException ioe)
            {
                if(filestream != null)
                    filestream.Close();
                if(streamreader != null)
                    streamreader.Close();

                Error=true;
            }
            if(! Error)
            {
                // Both the reader and the stream are closed only on the success path, after the
                // full read.
                text=streamreader.ReadToEnd();
                streamreader.Close();
                filestream.Close();
            }

            return text;
        }
		
        // Button
        private void SearchNowButton_Click(object sender, System.EventArgs e)
        {
            // The button stays disabled until the finally block in Search re-enables it.
            SearchNowButton.Enabled=false;
            // The count starts again with each search.
            filesFound=0;
            fileCount.Text="";
            listView1.Items.Clear();
            FileContentsRichTextBox.Text="";
            SearchPattern=FileNameTextBox.Text.Trim();
            if(SearchPattern.Length == 0)
            {
                // An empty box means every file is matched.
                SearchPattern="*.*";
            }
            listView1.Items.Clear();
            Dirs.Clear();
            string searchImages="C:\\\\";
            string backupFiles="D:\\\\";

            Dirs.Add(searchImages);
            Dirs.Add(backupFiles);

            // A new thread is made for each click. SearchThread always refers to the latest one,
            // and that is the one Stop aborts.
            SearchThread=new Thread(new ThreadStart(Search));
            SearchThread.Start();

        }

        /// <summary>
        /// Chooses the viewer from the lowercased extension, so ".JPG" counts as ".jpg". Each
        /// branch hides all the other viewers and stops any playing media before showing its own.
        /// Any extension not listed falls into the plain-text branch.
        /// </summary>
        private void openSelectedFile(string FileName)
        {
            System.Windows.Forms.Cursor.Current=Cursors.WaitCursor;
            string fileExtn=System.IO.Path.GetExtension(FileName);
            fileExtn=fileExtn.ToLower();

            // Image branch. The picture is centred in pictureBox, as its SizeMode is set to
            // CenterImage.
            if(fileExtn.Equals(".jpg") || fileExtn.Equals(".gif") || fileExtn.Equals(".bmp") || fileExtn.Equals(".ico") || fileExtn.Equals(".jpeg"))
            {
                EnableSpeech();
                wordControl.Visible=false;
                axWebBrowser.Visible=false;
                FileContentsRichTextBox.Visible=false;
                toolBar1.Visible = false;
                directPanel.Visible = false;
                panel1.Visible = false;
                CloseMovie();

                pictureBox.Visible=true;
                // Image.FromFile keeps the file open until the image is disposed, so the picture
                // shown before is released.
                System.Drawing.Image shownImage = pictureBox.Image;
                // The second argument asks for embedded colour management. The old image is
                // disposed only after the new one is in place.
                pictureBox.Image = System.Drawing.Image.FromFile(FileName,true);
                if(shownImage != null)
                    shownImage.Dispose();
                pictureBox.Refresh();
            }
            else if(fileExtn.Equals(".doc") || fileExtn.Equals(".rtf"))
            {
                EnableSpeech();
                pictureBox.Visible=false;
                axWebBrowser.Visible=false;
                FileContentsRichTextBox.Visible=false;
                wordControl.Visible=true;
                toolBar1.Visible = false;
                directPanel.Visible = false;
                panel1.Visible = false;
                CloseMovie();

                wordControl.LoadDocument(FileName);
            }
            else if(fileExtn.Equals(".html") || fileExtn.Equals(".htm"))
            {
                EnableSpeech();
                axWebBrowser.Visible=true;
                FileContentsRichTextBox.Visible=false;
                pictureBox.Visible=false;
                wordControl.Visible=false;
                toolBar1.Visible = false;
                directPanel.Visible = false;
                panel1.Visible = false;
                CloseMovie();

                // Navigate2 takes its arguments by reference as objects, so the path and the empty
                // options are boxed first.
                object URL = FileName;
                object empty = "";
                object zero = 0;
                axWebBrowser.Navigate2(ref URL, ref zero, ref zero, ref empty, ref empty);
            }
            else if(fileExtn.Equals(".avi") || fileExtn.Equals(".mpg") || fileExtn.Equals(".mov") || fileExtn.Equals(".wav"))
            {
                CloseMovie();
                UpdateMediaStatusBar();
                UpdateToolBar();
                axWebBrowser.Visible=false;
                FileContentsRichTextBox.Visible=false;
                pictureBox.Visible=false;
                wordControl.Visible=false;
                panel1.Visible = true;
                toolBar1.Visible = true;
                directPanel.Visible = true;
                // OpenMovie releases any previous graph and starts playback in directPanel.
                OpenMovie(FileName);
            }
            else
            {
                EnableSpeech();
                wordControl.Visible=false;
                pictureBox.Visible=false;
                axWebBrowser.Visible=false;
                toolBar1.Visible = false;
                directPanel.Visible = false;
                panel1.Visible = false;
                CloseMovie();

                FileContentsRichTextBox.Visible=true;
                bool error;
                string text=GetFileText(FileName,out error);
                FileContentsRichTextBox.Text="";
                if(! error)
                {
                    FileContentsRichTextBox.Text=text;
                }
            }
            System.Windows.Forms.Cursor.Current=Cursors.Arrow;

        }

        /// <summary>
        /// Runs on readTextThread. It reads the file named in FileNameTextBox, which the list
        /// selection fills in, and speaks each non-blank line.
        /// </summary>
        private void ReadTextDocument()
        {
            TextInProgress=true;
            loadAgent();
            string textFileName=FileNameTextBox.Text.Trim();
            string readText;
            if(textFileName.Length == 0)
            {
                // Spoken when no file is selected. The 48-character prompt pauses for 48 × 200 =
                // 9600 ms before the agent is unloaded.
                readText="please select a document and then ask me to read";
                EnglishCharacter.Speak(readText,null);
                Thread.Sleep(readText.Length*200);
                linkRead.Enabled = true;
                TextInProgress=false;
                unloadAgent();
                return;
            }

            // Recognition is off while the file is read and is turned back on after the last line.
            DisableSpeech();
            FileInfo fileinfo=new FileInfo(textFileName);
            FileStream filestream=null;
            StreamReader streamreader=null;

            bool Error=false;
            try
            {
                filestream=fileinfo.OpenRead();
                streamreader=new StreamReader(filestream);
            }
            catch (IOException ioe)
            {
                if(filestream != null)
                    filestream.Close();
                if(streamreader != null)
                    streamreader.Close();

                Error=true;
            }
            if(! Error)
            {
                string Line ="";
                while((Line = streamreader.ReadLine()) != null)
                {
                    if(Line.Trim().Length != 0)
                    {
                        // The try covers one line only, so a failing Speak skips that line and
                        // reading goes on.
                        try
                        {
                            EnglishCharacter.Speak(Line,null);
                            // Waits 40 ms per character after queuing a line, for example 2000 ms
                            // for a 50-character line.
                            Thread.Sleep(Line.Length*40);
                        }
                        catch 
                        {
                            // Ignore it
                        }
                    }
                }
                streamreader.Close();
                filestream.Close();
            }

            EnableSpeech();	
            linkRead.Enabled = true;
            // The flag is cleared at the end too, so that Stop Reading stops the reader that runs next.
            TextInProgress=false;
            unloadAgent();
        }

        /// <summary>
        /// Runs on readHTMLThread. Each raw line passes through ToText before it is spoken. Because
        /// the tags are stripped line by line, a tag that spans two lines is not matched and its
        /// text is spoken.
        /// </summary>
        private void ReadHTMLDocument()
        {
            string pattern = @"<[^>]*>";

            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);

            HTMLInProgress=true;
            loadAgent();
            string htmlFileName=FileNameTextBox.Text.Trim();
            string readText;

            if(htmlFileName.Length == 0)
            {
                readText="please select a document and then ask me to read";
                EnglishCharacter.Speak(readText,null);
                Thread.Sleep(readText.Length*200);
                linkRead.Enabled = true;
                HTMLInProgress=false;
                unloadAgent();
                return;
            }

            DisableSpeech();
            FileInfo fileinfo=new FileInfo(htmlFileName);
            FileStream filestream=null;
            StreamReader streamreader=null;

            bool Error=false;
            try
            {
                filestream=fileinfo.OpenRead();
                streamreader=new StreamReader(filestream);
            }
            catch (IOException ioe)
            {
                if(filestream != null)
                    filestream.Close();
                if(streamreader != null)
                    streamreader.Close();

                Error=true;
            }
            if(! Error)
            {
                string Line ="";
                while((Line = streamreader.ReadLine()) != null)
                {
                    Line=ToText(Line);
                    if(Line.Trim().Length != 0)
                    {
                        EnglishCharacter.Speak(Line,null);
                        // Same 40 ms per character pause as the plain-text reader.
                        Thread.Sleep(Line.Length*40);
                    }
                }
                streamreader.Close();
                filestream.Close();
            }

            EnableSpeech();	
            linkRead.Enabled = true;
            HTMLInProgress=false;
            unloadAgent();

        }

        /// <summary>
        /// Applies the replacements in array order, and the order matters. Tags that break lines
        /// become "\n", cell breaks become tabs, other tags are then removed, and only after that
        /// are entities decoded. So "&lt;p&gt;Hi&amp;nbsp;there&lt;/p&gt;" becomes "Hi there\n",
        /// "&amp;amp;lt;" becomes "&amp;lt;" and not "&lt;", and a decoded "&amp;lt;b&amp;gt;"
        /// stays as the text "&lt;b&gt;".
        /// </summary>
        public string ToText(string htmlStr) 
        {
            string[] tags = {"<br />","<br>","<hr>","<hr />","</p>","</td><td>","</tr>",
                                    "</td>","<([^<])*>","&nbsp;","&lt;","&gt;","&amp;","&quot;","\u00AD"};

            // Each entry here replaces the pattern at the same position in tags. The two arrays
            // must stay the same length and in step.
            String[] tagsReplace = {"\n","\n","\n","\n","\n","\t","\n"," ",""," ","<",">","&","\"","-"};
            String s = htmlStr;
            for(int i=0; i<tags.Length;++i)
            {
                // IgnoreCase lets "<BR>" and "<br>" both match. A new Regex is built for every
                // pattern on every call.
                Regex r1 = new Regex(tags[i],System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                s = r1.Replace(s, tagsReplace[i]);
            }
            return s;
        }

        /// <summary>
        /// Runs on readWordThread. FileNameTextBox is only checked for being empty; the spoken text
        /// comes from the document already loaded into wordControl, and each line waits 100 ms per
        /// character.
        /// </summary>
        private void ReadWordDocument()
        {
            loadAgent();
            WordInProgress=true;
            string textFileName=FileNameTextBox.Text.Trim();
            string readText;
            DisableSpeech();

            if(textFileName.Length == 0)
            {
                readText="please select a document and then ask me to read";
                EnglishCharacter.Speak(readText,null);
                Thread.Sleep(readText.Length*200);
                EnableSpeech();
                linkRead.Enabled = true;
                WordInProgress=false;
                unloadAgent();
                return;
            }

            // Extracts the whole document as plain text, which a StringReader then splits into
            // lines. Empty lines are skipped.
            string s=wordControl.ReadDocumentToText();
            StringReader r=new StringReader(s);
            string line="";
            while((line=r.ReadLine()) != null)
            {
                if(line.Length > 0)
                {
                    EnglishCharacter.Speak(line,null);
                    Thread.Sleep(line.Length*100);
                }
            }

            EnableSpeech();
            linkRead.Enabled = true;
            WordInProgress=false;
            unloadAgent();
        }

        /// <summary>
        /// Runs on readClipBoardThread, which ReadFile puts into STA mode. When the clipboard holds
        /// no text, GetData yields null and nothing is spoken. If the read throws, s stays "" and
        /// the loop speaks nothing.
        /// </summary>
        private void ReadClipBoard()
        {
            ClipboardInProgress=true;
            loadAgent();
            string s="";

            try
            {
                s=(String)Clipboard.GetDataObject().GetData(DataFormats.Text);
            }
            catch (Exception e)
            {
            }

            if(s != null)
            {
                DisableSpeech();
                StringReader r=new StringReader(s);
                string line="";
                while((line=r.ReadLine()) != null)
                {
                    if(line.Length > 0)
                    {
                        EnglishCharacter.Speak(line,null);
                        // Same 100 ms per character pause as the Word reader, for example 3000 ms
                        // for a 30-character line.
                        Thread.Sleep(line.Length*100);
                    }
                }
                EnableSpeech();
	
            }
            linkRead.Enabled = true;
            ClipboardInProgress=false;
            unloadAgent();
        }

        /// <summary>
        /// Loads the character file under a fixed ID, looks it up by that ID, sets its language and
        /// shows it. The Show Character command and ClipboardToWave call unloadAgent first, so the
        /// ID is free when this runs.
        /// </summary>
        private void loadAgent()
        {
            axAgent.Characters.Load("EnglishCharacterID","merlin.acs");
            EnglishCharacter=axAgent.Characters["EnglishCharacterID"];
            EnglishCharacter.LanguageID=0x0409;
	
            EnglishCharacter.Show(null);
        }
        
        /// <summary>
        /// Errors are swallowed, so calling this with no character loaded does nothing visible.
        /// </summary>
        private void unloadAgent()
        {

            try
            {
                axAgent.Characters.Unload("EnglishCharacterID");
            }
            catch
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Checks the readers in a fixed order and stops only the first one whose flag is set and
        /// whose thread exists. For that reader it re-enables recognition, aborts the thread,
        /// clears the flag, unloads the agent and re-enables Read File, all on the calling thread.
        /// </summary>
        private void StopReading()
        {
            if(WordInProgress  && readWordThread != null)
            {
                EnableSpeech();
                readWordThread.Abort();
                WordInProgress=false;
                unloadAgent();
                linkRead.Enabled = true;
            }

            else if(TextInProgress  && readTextThread != null)
            {
                EnableSpeech();
                readTextThread.Abort();
                TextInProgress=false;
                unloadAgent();
                linkRead.Enabled = true;
            }

            else if(HTMLInProgress  && readHTMLThread != null)
            {
                EnableSpeech();
                readHTMLThread.Abort();
                HTMLInProgress=false;
                unloadAgent();
                linkRead.Enabled = true;
            }

            else if(ClipboardInProgress  && readClipBoardThread != null)
            {
                EnableSpeech();
                readClipBoardThread.Abort();
                ClipboardInProgress=false;
                unloadAgent();
                linkRead.Enabled = true;
            }

        }

        // Stop Button Event Handler
        private void StopSearchButton_Click(object sender, System.EventArgs e)
        {
            // Aborting lands in the catch of Search, whose finally block reports "Search
            // cancelled". The count resets, but the entries already listed stay.
            if(InProgress && SearchThread != null)
            {
                SearchThread.Abort();
                SearchNowButton.Enabled=true;
                filesFound=0;
            }
        }

        /// <summary>
        /// Stops a running search and any active reader while the form closes.
        /// </summary>
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(InProgress && SearchThread != null)
            {
                SearchThread.Abort();
            }
            StopReading();
        }

        /// <summary>
        /// Runs on the UI thread through Invoke from the search thread. It asks the shell for the
        /// file's small icon, copies it into imageList2 and adds a list item that points at that
        /// icon. The count label shows the running total, for example "(3)" after the third match.
        /// </summary>
        public void AddListBoxItem(string Text)
        {
            // Pre-increment, so the first match shows as 1, not 0.
            string count=(++filesFound).ToString();
            IconShell.SHGetFileInfo(Text, 0, ref shinfo,(uint)Marshal.SizeOf(shinfo),
                (uint)(SHGFI.Icon | SHGFI.SmallIcon));

            System.Drawing.Icon icono = Icon.FromHandle(shinfo.hIcon);
            
            imageList2.Images.Add(icono);
            // The image list keeps its own copy, so the shell's icon handle is destroyed.
            IconShell.DestroyIcon(shinfo.hIcon);
            ListViewItem item=new ListViewItem(Text);
            // Uses the slot the icon was just added to, then advances the counter for the next
            // file.
            item.ImageIndex=imageIndex++;
            // The full path is kept in Tag as well as in the item text. The other handlers read
            // the text.
            item.Tag=Text;
 
            listView1.Items.Add(item);
			
            fileCount.Text="("+count+")";
            // Forces a repaint so the count updates while the search thread keeps adding items.
            fileCount.Refresh();
        }

        // Speech recognition code

        // Added text to the richtextbox after recognition
        private void showSpeechText_TextChanged(object sender, System.EventArgs e)
        {
            if(showSpeechText.Text.Equals("Stop Search"))
                StopSearchButton_Click(sender,e);

            else if(showSpeechText.Text.Equals("Maximize Window"))
            {
                this.WindowState=FormWindowState.Maximized;
            }

            else if(showSpeechText.Text.Equals("Minimize Window"))
            {
                this.WindowState=FormWindowState.Minimized;
            }

            else if(showSpeechText.Text.Equals("Normal Window"))
            {
                this.WindowState=FormWindowState.Normal;
            }

            else if(showSpeechText.Text.Equals("Exit Application"))
            {
                Close();
            }

            else if(showSpeechText.Text.Equals("Record Voice Commands"))
            {
                // Runs only while Read File is enabled, that is, while no reader thread is active.
                if(linkRead.Enabled)
                    RecordVoiceCommands();
            }

            else if(showSpeechText.Text.Equals("Read File"))
            {
                ReadFile();
            }

            else if(showSpeechText.Text.Equals("Text To Wave"))
            {
                ClipboardToWave();
            }

            else if(showSpeechText.Text.Equals("Open Voice Commands"))
            {
                ViewVoiceCommands();
            }

            else if(showSpeechText.Text.Equals("Show Character"))
            {
                // Unloading first frees the character ID before loadAgent loads and shows the
                // character again.
                unloadAgent();
                loadAgent();
            }

            else if(showSpeechText.Text.Equals("Hide Character"))
            {
                unloadAgent();
            }

            else
            {
                // A fresh dataset is read each time a phrase arrives, so commands just saved by
                // the recording dialog are acted on at once.
                records=new RecordDataset();
                // Until commands are recorded there is no Recording.xml, and none is acted on.
                if(File.Exists("Recording.xml"))
                    records.ReadXml("Recording.xml");

                DataTable RecordDTable=records.Tables["Recording"];
			
                DataView RecordDView=new DataView(RecordDTable);

                for(int i=0; i <RecordDView.Count;i++)
                {
                    if(RecordDView.Count > 0)
                    {
                        DataRowView TableRows=RecordDView[i];
                        string Name=TableRows["Name"].ToString();
                        string FileName=TableRows["FileName"].ToString();
                        string Process=TableRows["Process"].ToString();
                
                        // Every row whose Name equals the phrase is acted on, so two rows with the
                        // same Name both run. The checks follow a fixed order: a Process of
                        // "website" opens FileName as a URL; otherwise a Process ending in ".exe"
                        // starts that program; otherwise a FileName starting with "*" becomes a
                        // search; anything else is opened in the viewer.
                        if(showSpeechText.Text.Trim().Equals(Name))
                        {
                            if(this.validateWebsite(Process))
                            {
                                // Reuses the Browse button's handler, which shows the browser and
                                // navigates to the text just placed in urlTexBox.
                                urlTexBox.Text=FileName;
                                buttonBrowse_Click(sender, e);
                            }

                            else if(this.validateProcess(Process))
                            {
                                RunProcess(Process);
                            }
                            else if(this.validateSearchType(FileName))
                            {
                                // A search starts only when none is running, since the button is
                                // disabled for the whole run.
                                if(SearchNowButton.Enabled)
                                {
                                    FileNameTextBox.Text=FileName;
                                    SearchNowButton_Click(sender, e);
                                }
                            }
                            else
                                openSelectedFile(FileName);
                        }
                    }
                }
                records.Dispose();

            }
            showSpeechText.Text="";
        }

        private void RunProcessWithFile(string process,string file)
        {
            Process myProcess=new Process();
            myProcess.EnableRaisingEvents = false;		
            myProcess.StartInfo.FileName=process;
            myProcess.StartInfo.Arguments=file;
            myProcess.Start();
        }

        /// <summary>
        /// Starts the executable and returns at once, without waiting for it or watching it.
        /// </summary>
        private void RunProcess(string process)
        {
            Process myProcess=new Process();
            myProcess.EnableRaisingEvents = false;		
            myProcess.StartInfo.FileName=process;
            myProcess.Start();
        }

        // Hypothesis function
        public void RecoContext_Hypothesis(int StreamNumber, object StreamPosition, SpeechLib.ISpeechRecoResult Result)
        {
            if(! useSpeechRecognisation)
                showSpeechText.Text=Result.PhraseInfo.GetText(0, -1, true);
        }

        // Recognition function
        public void RecoContext_Recognition(int StreamNumber, object StreamPosition, SpeechLib.SpeechRecognitionType RecognitionType, SpeechLib.ISpeechRecoResult Result)
        {
            if(useSpeechRecognisation)
                showSpeechText.Text=Result.PhraseInfo.GetText(0, -1, true);
        }

        // Called by EnableSpeech(), make the grammar
        public bool RebuildGrammar()
        {
            records=new RecordDataset();
            try
            {
                records.ReadXml("Recording.xml");
            }
            catch 
            {
            }

            // Without speechEnabled, or in the designer, the rule is left as it was.
            if((! speechEnabled) || DesignMode) 
                return false;

            int index=0;
            object propValue="";
            try
            {
                // delete existing commands
                ruleListItems.Clear();

                DataTable RecordDTable=records.Tables["Recording"];
			
                DataView RecordDView=new DataView(RecordDTable);

                for(int i=0; i <RecordDView.Count;i++)
                {
                    if(RecordDView.Count > 0)
                    {
                        DataRowView TableRows=RecordDView[i];
                        string Name=TableRows["Name"].ToString();

                        // The counter is shared across recorded and built-in entries, so every
                        // transition gets a distinct ID.
                        index++;
                        ruleListItems.InitialState.AddWordTransition(null,Name, " ", 
                            SpeechLib.SpeechGrammarWordType.SGLexical, Name, index, ref propValue, 1.0F);

                    }
                }
                records.Dispose();

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Stop Search", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Stop Search", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Exit Application", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Exit Application", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Record Voice Commands", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Record Voice Commands", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Read File", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Read File", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Open Voice Commands", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Show Commands", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Maximize Window", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Maximize Window", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Minimize Window", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Minimize Window", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Normal Window", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Normal Window", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Show Character", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Show Character", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Hide Character", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Hide Character", index, ref propValue, 1.0F);

                index++;
                ruleListItems.InitialState.AddWordTransition(null, "Text To Wave", " ", 
                    SpeechLib.SpeechGrammarWordType.SGLexical, "Text To Wave", index, ref propValue, 1.0F);

                // The new words take effect only after this commit.
                grammar.Rules.Commit();
            }
            catch 
            {
                records.Dispose();
                return true;
            }

            return true;
        }

        /// <summary>
        /// The first call sets up speech, and later calls rebuild the grammar so that the current
        /// Recording.xml is heard. It returns false only in the designer.
        /// </summary>
        private bool EnableSpeech()
        {
            if(DesignMode) 
                return false;

            if(!speechInitialized)
                InitializeSpeech();
            else
                RebuildGrammar();

            // Reached on both paths, so the context is enabled even right after the first
            // initialization.
            objRecoContext.State=SpeechRecoContextState.SRCS_Enabled;
            return true;
        }

        /// <summary>
        /// Before speech is initialized it only returns true, since there is no context to switch
        /// off.
        /// </summary>
        private bool DisableSpeech()
        {
            if(DesignMode) 
                return false;

            if(speechInitialized)
                objRecoContext.State=SpeechRecoContextState.SRCS_Disabled;	
            return true;
        }

        private void linkRecord_Click(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            RecordVoiceCommands();
        }

        /// <summary>
        /// Recognition is off while the modal recording dialog is open, so spoken words do not
        /// trigger commands. After the dialog closes, speech is re-enabled and the grammar is
        /// rebuilt from the updated Recording.xml.
        /// </summary>
        private void RecordVoiceCommands()
        {
            DisableSpeech();
            linkRecord.Enabled=false;
			
            RecordedMessages recordedMessages=new RecordedMessages();
            recordedMessages.ShowDialog();
            recordedMessages.Close();
            EnableSpeech();
            linkRecord.Enabled=true;
            RebuildGrammar();
		
        }

        private void linkStopRead_Click(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            StopReading();
        }

        /// <summary>
        /// Speaks a fixed message. The sleep of 100 ms per character blocks the calling thread,
        /// which is the UI thread when this is reached from the link or a voice command.
        /// </summary>
        private void ClipboardToWave()
        {
            DisableSpeech();
            unloadAgent();
            loadAgent();
            
            string myMessage="Text To Wave Feature Is Not Available In Trial Version";
            EnglishCharacter.Speak(myMessage,null);
            Thread.Sleep(myMessage.Length*100);

            unloadAgent();

            EnableSpeech();
        }

        private void linkToWave_Click(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ClipboardToWave();
        }

        private void linkRead_Click(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ReadFile();
        }

        /// <summary>
        /// Chooses the reader thread from the selected item's extension. This comparison is
        /// case-sensitive, unlike the one in openSelectedFile, so "A.TXT" falls through. With no
        /// selection the catch leaves the extension empty, and the clipboard reader runs.
        /// </summary>
        private void ReadFile()
        {
            string selectedFile="";
            string fileExtn="";
            try
            {
                selectedFile=listView1.SelectedItems[0].Text;
                fileExtn=System.IO.Path.GetExtension(selectedFile);
            }
            catch
            {
                // Do nothing
            }

            if(fileExtn.Equals(".txt"))
            {
                readTextThread=new Thread(new ThreadStart(ReadTextDocument));
                readTextThread.Start();
                // Read File stays disabled until the reader finishes or StopReading re-enables it.
                linkRead.Enabled = false;
            }
            else if(fileExtn.Equals(".doc") || fileExtn.Equals(".rtf"))
            {
                readWordThread=new Thread(new ThreadStart(ReadWordDocument));
                readWordThread.Start();
                linkRead.Enabled = false;

            }
            else if(fileExtn.Equals(".html") || fileExtn.Equals(".htm"))
            {
                readHTMLThread=new Thread(new ThreadStart(ReadHTMLDocument));
                readHTMLThread.Start();
                linkRead.Enabled = false;
            }
            else
            {
                readClipBoardThread=new Thread(new ThreadStart(ReadClipBoard));
                // The clipboard is reached only from a single-threaded apartment.
                readClipBoardThread.SetApartmentState(ApartmentState.STA);
                readClipBoardThread.Start();
                linkRead.Enabled = false;
            }
        }

        private bool ValidDocuments()
        {
            string selectedFile=listView1.SelectedItems[0].Text;
            string fileExtn=System.IO.Path.GetExtension(selectedFile);
            if(fileExtn.Equals(".txt") || fileExtn.Equals(".doc")|| 
                fileExtn.Equals(".html") || fileExtn.Equals(".htm") || fileExtn.Equals(".rtf"))
                return true;

            else
                return false;
        }

        /// <summary>
        /// Fires on both check and uncheck. The two radio buttons are in one group, so the last
        /// handler to run sets the mode.
        /// </summary>
        private void radioButtonRecognisation_CheckedChanged(object sender, System.EventArgs e)
        {
            useSpeechRecognisation=true;
        }

        private void radioButtonHypothesis_CheckedChanged(object sender, System.EventArgs e)
        {
            useSpeechRecognisation=false;
        }

        /// <summary>
        /// Also fires when the selection is cleared; SelectedItems[0] then throws and the catch
        /// ignores it. The chosen path is copied into FileNameTextBox, which the readers use,
        /// before the file is opened.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Monitor.Enter(this.listView1);
            string FileName="";
            try
            {
                listView1.SelectedItems[0].Selected=true;
                FileName=listView1.SelectedItems[0].Text;
                FileNameTextBox.Text=FileName;
                openSelectedFile(FileName);
            }
            catch
            {
                // Ignore Errors
            }
            Monitor.Exit(this.listView1);
        }

        /// <summary>
        /// Shows the browser in place of the other viewers and navigates to whatever text is in
        /// urlTexBox, including text set by a recorded website command.
        /// </summary>
        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            EnableSpeech();    
            axWebBrowser.Visible=true;
            FileContentsRichTextBox.Visible=false;
            pictureBox.Visible=false;
            wordControl.Visible=false;
            toolBar1.Visible = false;
            directPanel.Visible = false;
            panel1.Visible = false;
            CloseMovie();
            object o=null;
            axWebBrowser.Navigate(urlTexBox.Text,ref o,ref o,ref o,ref o);
        }

        /// <summary>
        /// Closing raises MainForm_Closing, which stops the search and any reader.
        /// </summary>
        private void linkShutdown_Click(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Close();
        }

        private void linkViewCommands_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ViewVoiceCommands();
        }

        /// <summary>
        /// Recognition is off while the modal commands dialog is open and is re-enabled when it
        /// closes.
        /// </summary>
        private void ViewVoiceCommands()
        {
            DisableSpeech();
            ShowVoiceCommands showCommands=new ShowVoiceCommands();
            showCommands.setApplicationName("FileExplorer");
            showCommands.ShowDialog();
            showCommands.Close();
            EnableSpeech();
        }
	
        //WINDOWS MEDIA FILE HANDLING 
        //-----------------
        protected override void WndProc(ref Message m)
        {
            // React to event notifications
            if (m.Msg == WM_GRAPHNOTIFY)
            {
                // Handles the notification message that SetNotifyWindow in OpenMovie asked the
                // graph to post here.
                int evCode, evParam1, evParam2;

                // Make sure we got an event handle
                if(m_objMediaEventEx != null)
                {
                    try
                    {
                        // Process all queued events until none is left
                        while(true)
                        {
                            // A zero timeout makes GetEvent fail once the queue is empty. That
                            // failure is caught below, which is what ends the otherwise endless
                            // loop.
                            m_objMediaEventEx.GetEvent(out evCode, out evParam1, out evParam2, 0);

                            // Free memory associated with callback, since we're not using it
                            m_objMediaEventEx.FreeEventParams(evCode, evParam1, evParam2);

                            // If this is the end of the clip, reset to beginning
                            if(evCode == EC_COMPLETE)
                            {
                                // At the end of the clip, playback stops, rewinds to 0 seconds and
                                // shows as Stopped, so Play can start it again.
                                m_objMediaControl.Stop();
                                m_objMediaPosition.CurrentPosition = 0D;
                                m_CurrentStatus = MediaStatus.Stopped;
                                UpdateMediaStatusBar();
                                UpdateToolBar();
                            }
                        }
                    }
                    catch(System.Exception ex)
                    {
                        // Ignore it
                    }
                }
            }

            // If we don't handle the message, pass it on...
            base.WndProc (ref m);
        }

        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The button position picks the action: 0 plays, 1 pauses and 2 stops and rewinds. The
            // status bar and button states are refreshed afterwards.
            switch(this.toolBar1.Buttons.IndexOf(e.Button))
            {
                case  0:
                    m_objMediaControl.Run();
                    m_CurrentStatus = MediaStatus.Running;
                    break;
                case 1:
                    m_objMediaControl.Pause();
                    m_CurrentStatus = MediaStatus.Paused;
                    break;
                case 2:
                    m_objMediaControl.Stop();
                    m_objMediaPosition.CurrentPosition = 0D;
                    m_CurrentStatus = MediaStatus.Stopped;
                    break;
                default:
                    break;
            }
            UpdateMediaStatusBar();
            UpdateToolBar();		
        }

        /// <summary>
        /// Releases any previous graph, builds a new one for the file and places video in
        /// directPanel. It routes graph events to WndProc, puts the path in the title bar and
        /// starts playback as Running.
        /// </summary>
        public void OpenMovie(string fileName)
        {
            // Clean up any previous instances
            CleanUp();

            m_objFilterGraph = new FilgraphManager();
            // Builds the filter chain the file needs. If this throws, the exception goes to
            // openSelectedFile's caller.
            m_objFilterGraph.RenderFile(fileName.Trim());

            // Get the interfaces
            try
            {
                m_objBasicAudio = m_objFilterGraph as IBasicAudio;
                m_objVideoWindow = m_objFilterGraph as IVideoWindow;
                m_objVideoWindow.Owner = (int) this.directPanel.Handle;
                m_objVideoWindow.WindowStyle = WS_CHILD | WS_CLIPCHILDREN;
                m_objVideoWindow.SetWindowPosition(directPanel.ClientRectangle.Left,directPanel.ClientRectangle.Top,
                    directPanel.ClientRectangle.Width, 
                    directPanel.ClientRectangle.Height);
            }
            catch(Exception ex)
            {
                // If setting up the video window throws, the field is left null and
                // movies_OnResize then skips repositioning.
                m_objVideoWindow = null;
            }
            m_objMediaEvent = m_objFilterGraph as IMediaEvent;
            m_objMediaEventEx = m_objFilterGraph as IMediaEventEx;
            // Sends graph events to this form as WM_GRAPHNOTIFY, where WndProc handles them.
            m_objMediaEventEx.SetNotifyWindow((int) this.Handle, WM_GRAPHNOTIFY, 0);
            m_objMediaPosition = m_objFilterGraph as IMediaPosition;
            m_objMediaControl = (IMediaControl) m_objFilterGraph;

            this.Text = "SpeechTools - [" + fileName + "]";

            // Run the graph to play the media file
            m_objMediaControl.Run();
            m_CurrentStatus = MediaStatus.Running;

            UpdateMediaStatusBar();
            UpdateToolBar();
        }

        /// <summary>
        /// Stops playback, detaches event notification and hides the video window from directPanel,
        /// then drops every interface reference. Safe to call before any file has been opened,
        /// since each step checks for null.
        /// </summary>
        private void CleanUp()
        {
            if(m_objMediaControl != null)
            {
                m_objMediaControl.Stop();
            }
            m_CurrentStatus = MediaStatus.Stopped;

            if(m_objMediaEventEx != null)
            {
                m_objMediaEventEx.SetNotifyWindow(0,0,0);
            }

            if(m_objVideoWindow != null)
            {
                m_objVideoWindow.Visible = 0;
                m_objVideoWindow.Owner = 0;

            }

            if(m_objMediaControl != null)
            {
                m_objMediaControl = null;
            }
            if(m_objMediaPosition != null)
            {
                m_objMediaPosition = null;
            }
            if(m_objMediaEventEx != null)
            {
                m_objMediaEventEx = null;
            }
            if(m_objMediaEvent != null)
            {
                m_objMediaEvent = null;
            }
            if(m_objVideoWindow != null)
            {
                m_objVideoWindow = null;
            }
            if(m_objBasicAudio != null)
            {
                m_objBasicAudio = null;
            }
            if(m_objFilterGraph != null)
            {
                m_objFilterGraph = null;
            }
        }

        /// <summary>
        /// Stops and rewinds the current graph but keeps it. The next OpenMovie releases it through
        /// CleanUp. With nothing opened it does nothing.
        /// </summary>
        public void CloseMovie()
        {
            if(m_objMediaControl != null)
            {
                m_objMediaControl.Stop();
                m_objMediaPosition.CurrentPosition = 0D;
                m_CurrentStatus = MediaStatus.Stopped;
            }
        }

        /// <summary>
        /// Enables only the buttons that make sense for the state: Play when Stopped; Play and Stop
        /// when Paused; Pause and Stop when Running. Entering Stopped or Paused also re-enables
        /// recognition.
        /// </summary>
        private void UpdateToolBar()
        {
            switch(m_CurrentStatus)
            {
                case MediaStatus.None:
                    this.toolBarButton1.Enabled = false;
                    this.toolBarButton2.Enabled = false;
                    this.toolBarButton3.Enabled = false;
                    break;
                case MediaStatus.Stopped:
                    this.toolBarButton1.Enabled = true;
                    this.toolBarButton2.Enabled = false;
                    this.toolBarButton3.Enabled = false;
                    EnableSpeech();
                    break;
                case MediaStatus.Paused:
                    this.toolBarButton1.Enabled = true;
                    this.toolBarButton2.Enabled = false;
                    this.toolBarButton3.Enabled = true;
                    EnableSpeech();
                    break;
                case MediaStatus.Running:
                    this.toolBarButton1.Enabled = false;
                    this.toolBarButton2.Enabled = true;
                    this.toolBarButton3.Enabled = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Shows the state text, then the total length and current position as hh:mm:ss. For
        /// example, a duration of 3725.6 seconds truncates to 3725, giving 1 hour, (3725 − 3600) /
        /// 60 = 2 minutes and 5 seconds, shown as "01:02:05".
        /// </summary>
        private void UpdateMediaStatusBar()
        {
            switch(m_CurrentStatus)
            {
                case MediaStatus.None:
                    this.statusBarPanel1.Text = "Stopped";
                    break;
                case MediaStatus.Stopped:
                    this.statusBarPanel1.Text = "Stopped";
                    break;
                case MediaStatus.Paused:
                    this.statusBarPanel1.Text = "Paused ";
                    break;
                case MediaStatus.Running:
                    this.statusBarPanel1.Text = "Running";
                    break;
                default:
                    break;
            }

            if(m_objMediaPosition != null)
            {
                // The graph reports time in seconds as a double, and the cast truncates the
                // fraction.
                int totalSeconds = (int) m_objMediaPosition.Duration;
                int hours = totalSeconds / 3600;
                int minutes = (totalSeconds - hours * 3600) / 60;
                totalSeconds -= (hours * 3600 + minutes * 60);
                this.statusBarPanel2.Text = String.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, totalSeconds);

                totalSeconds = (int) m_objMediaPosition.CurrentPosition;
                hours = totalSeconds / 3600;
                minutes = (totalSeconds - hours * 3600) / 60;
                totalSeconds -= (hours * 3600 + minutes * 60);
                this.statusBarPanel3.Text = String.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, totalSeconds);
            }
            else
            {
                // With no graph open, both time panels show zero.
                this.statusBarPanel2.Text = "00:00:00";
                this.statusBarPanel3.Text = "00:00:00";
            }
        }

        /// <summary>
        /// Keeps the video filling directPanel whenever the panel's anchors resize it with the
        /// form.
        /// </summary>
        private void movies_OnResize(object sender, System.EventArgs e)
        {
            if(m_objVideoWindow != null)
            {
                m_objVideoWindow.SetWindowPosition(directPanel.ClientRectangle.Left,directPanel.ClientRectangle.Top,
                    directPanel.ClientRectangle.Width,
                    directPanel.ClientRectangle.Height);
            }
        }

        /// <summary>
        /// Called on each tick of timer1, every 100 ms by default. It refreshes the position
        /// display only while playing, so a paused or stopped clip keeps its last shown time.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            if(m_CurrentStatus == MediaStatus.Running)
            {
                UpdateMediaStatusBar();
            }
        }

    }
}
