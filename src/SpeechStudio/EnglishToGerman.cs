/*
 * Translates English into German through a web translation page, shows it, and has an Agent
 * character speak it. Input comes from the English box on a Speak click or from a speech
 * recognition result handled by Reco_Event; translate reads the reply line by line and
 * parseTextBox stores any match in GermanValue, which the caller then displays and speaks.
 * EnglishToGerman_Load has to run before either path, because it loads the two characters into
 * GermanCharacter and EnglishCharacter. When the request fails, the English character announces it
 * and noInternetConnection is set, and Reco_Event then unloads both characters and closes the
 * form.
 */
using AgentObjects;
using System;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Threading;
using Salamander.Windows.Forms;
using SpeechLib;
using System.Net;
using System.ComponentModel;
using System.Drawing;

namespace SpeechStudio
{
	public partial class EnglishToGerman : Form
	{
		private CollapsiblePanelBar collapsiblePanelBar1;
		private CollapsiblePanel collapsiblePanel1;
		private LinkLabel linkLabel1;
		private LinkLabel shutdown;
		private AxAgentObjects.AxAgent axAgent1;
		private Button buttonStop;
		private Button buttonSpeak;
		private RichTextBox richTextBoxGerman;
		private Label label2;
		private RichTextBox richTextBoxEnglish;
		private Label label1;
		private SpSharedRecoContext objRecoContext = null;
		private ISpeechRecoGrammar grammar = null;
		/// <summary>
		/// Written only by SetStatus, which enables Speak when this is false and Stop when it is
		/// true.
		/// </summary>
		private bool m_bRecoRunning;
		public IAgentCtlCharacterEx GermanCharacter;
		public IAgentCtlCharacterEx EnglishCharacter;
		public bool noInternetConnection = false;
		/// <summary>
		/// Result slot filled by parseTextBox during translate and read by the caller straight
		/// after.
		/// </summary>
		private string GermanValue = "";
		/// <summary>
		/// Left null, so Dispose only disposes the base form.
		/// </summary>
		private Container components = null;

		public EnglishToGerman()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(EnglishToGerman));
			this.collapsiblePanelBar1 = new CollapsiblePanelBar();
			this.collapsiblePanel1 = new CollapsiblePanel();
			this.shutdown = new LinkLabel();
			this.linkLabel1 = new LinkLabel();
			this.axAgent1 = new AxAgentObjects.AxAgent();
			this.buttonStop = new Button();
			this.buttonSpeak = new Button();
			this.richTextBoxGerman = new RichTextBox();
			this.label2 = new Label();
			this.richTextBoxEnglish = new RichTextBox();
			this.label1 = new Label();
			((ISupportInitialize)this.collapsiblePanelBar1).BeginInit();
			this.collapsiblePanelBar1.SuspendLayout();
			this.collapsiblePanel1.SuspendLayout();
			((ISupportInitialize)this.axAgent1).BeginInit();
			base.SuspendLayout();
			this.collapsiblePanelBar1.BackColor = Color.CornflowerBlue;
			this.collapsiblePanelBar1.Border = 8;
			this.collapsiblePanelBar1.Controls.Add(this.collapsiblePanel1);
			this.collapsiblePanelBar1.Location = new Point(0, 0);
			this.collapsiblePanelBar1.Name = "collapsiblePanelBar1";
			this.collapsiblePanelBar1.Size = new Size(200, 296);
			this.collapsiblePanelBar1.Spacing = 8;
			this.collapsiblePanelBar1.TabIndex = 0;
			this.collapsiblePanel1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.collapsiblePanel1.BackColor = Color.AliceBlue;
			this.collapsiblePanel1.Controls.Add(this.shutdown);
			this.collapsiblePanel1.Controls.Add(this.linkLabel1);
			this.collapsiblePanel1.EndColour = Color.FromArgb(199, 212, 247);
			this.collapsiblePanel1.Image = null;
			this.collapsiblePanel1.Location = new Point(8, 8);
			this.collapsiblePanel1.MyContainer = null;
			this.collapsiblePanel1.Name = "collapsiblePanel1";
			this.collapsiblePanel1.PanelState = PanelState.Expanded;
			this.collapsiblePanel1.Size = new Size(184, 100);
			this.collapsiblePanel1.StartColour = Color.White;
			this.collapsiblePanel1.TabIndex = 0;
			this.collapsiblePanel1.TitleFont = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.collapsiblePanel1.TitleFontColour = Color.Navy;
			this.collapsiblePanel1.TitleText = "English To German";
			this.shutdown.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.shutdown.LinkBehavior = LinkBehavior.NeverUnderline;
			this.shutdown.Location = new Point(16, 56);
			this.shutdown.Name = "shutdown";
			this.shutdown.Size = new Size(128, 16);
			this.shutdown.TabIndex = 2;
			this.shutdown.TabStop = true;
			this.shutdown.Text = "Shutdown";
			this.shutdown.LinkClicked += new LinkLabelLinkClickedEventHandler(this.shutdown_LinkClicked);
			this.linkLabel1.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.linkLabel1.LinkBehavior = LinkBehavior.NeverUnderline;
			this.linkLabel1.Location = new Point(16, 32);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new Size(128, 16);
			this.linkLabel1.TabIndex = 1;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "English To German";
			this.axAgent1.Enabled = true;
			this.axAgent1.Location = new Point(552, 80);
			this.axAgent1.Name = "axAgent1";
			this.axAgent1.OcxState = ((AxHost.State)resources.GetObject("axAgent1.OcxState"));
			this.axAgent1.Size = new Size(32, 32);
			this.axAgent1.TabIndex = 1;
			this.buttonStop.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonStop.Location = new Point(552, 56);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.Size = new Size(40, 23);
			this.buttonStop.TabIndex = 18;
			this.buttonStop.Text = "Stop";
			this.buttonStop.Visible = false;
			this.buttonSpeak.FlatStyle = FlatStyle.System;
			this.buttonSpeak.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonSpeak.Location = new Point(552, 8);
			this.buttonSpeak.Name = "buttonSpeak";
			this.buttonSpeak.Size = new Size(75, 40);
			this.buttonSpeak.TabIndex = 17;
			this.buttonSpeak.Text = "Speak";
			this.buttonSpeak.Click += new EventHandler(this.buttonSpeak_Click);
			this.richTextBoxGerman.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.richTextBoxGerman.Location = new Point(256, 64);
			this.richTextBoxGerman.Name = "richTextBoxGerman";
			this.richTextBoxGerman.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
			this.richTextBoxGerman.Size = new Size(288, 40);
			this.richTextBoxGerman.TabIndex = 16;
			this.richTextBoxGerman.Text = "";
			this.label2.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label2.Location = new Point(200, 72);
			this.label2.Name = "label2";
			this.label2.Size = new Size(56, 23);
			this.label2.TabIndex = 15;
			this.label2.Text = "German";
			this.richTextBoxEnglish.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.richTextBoxEnglish.Location = new Point(256, 8);
			this.richTextBoxEnglish.Name = "richTextBoxEnglish";
			this.richTextBoxEnglish.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
			this.richTextBoxEnglish.Size = new Size(288, 40);
			this.richTextBoxEnglish.TabIndex = 14;
			this.richTextBoxEnglish.Text = "";
			this.label1.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label1.Location = new Point(200, 24);
			this.label1.Name = "label1";
			this.label1.Size = new Size(56, 23);
			this.label1.TabIndex = 13;
			this.label1.Text = "English";
			base.AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(632, 110);
			base.Controls.Add(this.buttonStop);
			base.Controls.Add(this.buttonSpeak);
			base.Controls.Add(this.richTextBoxGerman);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.richTextBoxEnglish);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.axAgent1);
			base.Controls.Add(this.collapsiblePanelBar1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = ((Icon)resources.GetObject("$this.Icon"));
			base.MaximizeBox = false;
			base.Name = "EnglishToGerman";
			base.SizeGripStyle = SizeGripStyle.Hide;
			this.Text = "EnglishToGerman";
			base.Load += new EventHandler(this.EnglishToGerman_Load);
			((ISupportInitialize)this.collapsiblePanelBar1).EndInit();
			this.collapsiblePanelBar1.ResumeLayout(false);
			this.collapsiblePanel1.ResumeLayout(false);
			((ISupportInitialize)this.axAgent1).EndInit();
			base.ResumeLayout(false);
		}

		private void EnglishToGerman_Load(object sender, EventArgs e)
		{
			this.axAgent1.Characters.Load("GermanCharacterID", "merlin.acs");
			this.GermanCharacter = this.axAgent1.Characters["GermanCharacterID"];
			// LanguageID 1031 and 1033 are the Windows locale IDs for German (Germany) and English
			// (United States); the English character is loaded but stays hidden until a failed
			// request shows it.
			this.GermanCharacter.LanguageID = 1031;
			this.GermanCharacter.Show(null);
			this.axAgent1.Characters.Load("EnglishCharacterID", "peedy.acs");
			this.EnglishCharacter = this.axAgent1.Characters["EnglishCharacterID"];
			this.EnglishCharacter.LanguageID = 1033;
			this.StartSpeech();
		}

		private void Reco_Event(int StreamNumber, object StreamPosition, SpeechRecognitionType RecognitionType, ISpeechRecoResult Result)
		{
			// GetText(0, -1, true) returns every element of the phrase with replacements applied.
			string text = Result.PhraseInfo.GetText(0, -1, true);
			this.richTextBoxEnglish.Text = text;
			this.translate(text);
			// The check runs after translate, so a failed request closes the form on this same
			// result; the exit phrase is compared case-sensitively after trimming.
			if (text.Trim().Equals("exit translator") || this.noInternetConnection)
			{
				// Both characters are loaded at start, so both are unloaded, whether or not the
				// English one was shown.
				try
				{
					this.axAgent1.Characters.Unload("EnglishCharacterID");
					this.axAgent1.Characters.Unload("GermanCharacterID");
				}
				catch (Exception)
				{
				}
				this.StopSpeech();
				base.Close();
				return;
			}
			this.richTextBoxGerman.Text = this.GermanValue;
			this.speakGerman(this.GermanValue);
			// Emptied so a later recognition that finds no match shows nothing rather than this
			// translation.
			this.GermanValue = "";
		}

		private void speakGerman(string startspeaking)
		{
			// Dictation is inactive while the character talks and for the pause after, e.g. a
			// 10-character phrase keeps it off for 1000 ms before StartSpeech runs.
			this.StopSpeech();
			this.GermanCharacter.Speak(startspeaking, null);
			Thread.Sleep(startspeaking.Length * 100);
			this.StartSpeech();
		}

		private void StopSpeech()
		{
			this.grammar.DictationSetState(SpeechRuleState.SGDSInactive);
		}

		private void SetStatus(bool newState)
		{
			this.m_bRecoRunning = newState;
			this.buttonSpeak.Enabled = !this.m_bRecoRunning;
			this.buttonStop.Enabled = this.m_bRecoRunning;
		}

		private void translate(string convertValue)
		{
			try
			{
				string text = "";
				// Only single spaces separate words; empty input gives just "+", and a double
				// space adds an empty word.
				foreach (string word in convertValue.Split(' '))
				{
					// Words are escaped and joined with a trailing '+', e.g. "thank you" gives
					// "thank+you+".
					text = text + Uri.EscapeDataString(word) + "+";
				}
				string url = "http://translate.google.com/translate_t?text=" + text + "&langpair=en|de";
				if (url != "")
				{
					using (WebClient webClient = new WebClient())
					using (Stream stream = webClient.OpenRead(url))
					using (StreamReader streamReader = new StreamReader(stream))
					{
						string output;
						// A match on any line overwrites GermanValue, so the last matching line
						// wins.
						while ((output = streamReader.ReadLine()) != null)
						{
							this.parseTextBox(output);
						}
						stream.Close();
					}
				}
			}
			catch (Exception)
			{
				// Reached on any exception from opening or reading the reply; the German character
				// hides, the English one gives the notice, and the thread pauses 100 ms per
				// character.
				string message = "You need to have a internet connection to access this feature, Good bye";
				this.GermanCharacter.Hide(null);
				this.EnglishCharacter.Show(null);
				this.EnglishCharacter.Speak(message, null);
				Thread.Sleep(message.Length * 100);
				this.noInternetConnection = true;
			}
		}

		/// <summary>
		/// Takes the piece following the first '&gt;'-split piece that ends in "PHYSICAL" and
		/// strips "&lt;/textarea": "a=PHYSICAL&gt;danke&lt;/textarea&gt;" yields "danke". Lines
		/// without such a piece leave GermanValue as it was.
		/// </summary>
		private void parseTextBox(string output)
		{
			bool translationFollows = false;
			foreach (string piece in output.Split('>'))
			{
				if (translationFollows)
				{
					this.GermanValue = piece.Replace("</textarea", "");
					break;
				}
				if (piece.EndsWith("PHYSICAL"))
				{
					translationFollows = true;
				}
			}
		}

		private void shutdown_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Unload errors are ignored so Close is reached either way.
			try
			{
				this.axAgent1.Characters.Unload("EnglishCharacterID");
				this.axAgent1.Characters.Unload("GermanCharacterID");
			}
			catch (Exception)
			{
			}
			base.Close();
		}

		private void buttonSpeak_Click(object sender, EventArgs e)
		{
			string convertValue = this.richTextBoxEnglish.Text;
			// Cleared first, so that a failed request or a reply with no match shows and speaks
			// nothing, not the previous translation.
			this.GermanValue = "";
			this.translate(convertValue);
			this.richTextBoxGerman.Text = this.GermanValue;
			this.GermanCharacter.Speak(this.GermanValue, null);
			// Waits 100 ms per character of the translation on the UI thread, e.g. 5 characters
			// gives 500 ms; an empty result gives no wait.
			Thread.Sleep(this.GermanValue.Length * 100);
		}
	}
}
