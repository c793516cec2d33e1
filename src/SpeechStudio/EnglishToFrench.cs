/*
 * Translates English text to French through a web translation page and has an Agent character
 * speak the result. Text comes either from the English box when Speak is clicked or from a speech
 * recognition result in Reco_Event; translate fetches the page line by line, parseTextBox pulls
 * the translation into FrenchValue, and the caller then shows and speaks it. The load handler must
 * run first, since it loads both characters and sets FrenchCharacter and EnglishCharacter, which
 * the speaking steps use. A failed request switches to the English character, speaks a notice and
 * sets noInternetConnection, which makes Reco_Event unload both characters and close the form.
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
	public partial class EnglishToFrench : Form
	{
		private CollapsiblePanelBar collapsiblePanelBar1;
		private CollapsiblePanel collapsiblePanel1;
		private LinkLabel EngToFrench;
		private LinkLabel shutdown;
		private Button buttonStop;
		private Button buttonSpeak;
		private Label label2;
		private RichTextBox richTextBoxEnglish;
		private Label label1;
		private AxAgentObjects.AxAgent axAgent1;
		private RichTextBox richTextBoxFrench;
		private SpSharedRecoContext objRecoContext = null;
		private ISpeechRecoGrammar grammar = null;
		/// <summary>
		/// Kept in step with the Speak and Stop buttons' enabled state by SetStatus.
		/// </summary>
		private bool m_bRecoRunning;
		public IAgentCtlCharacterEx FrenchCharacter;
		public IAgentCtlCharacterEx EnglishCharacter;
		public bool noInternetConnection = false;
		/// <summary>
		/// Holds the latest translation; parseTextBox writes it during translate, and callers read
		/// it right after translate returns.
		/// </summary>
		private string FrenchValue = "";
		/// <summary>
		/// Stays null here, so Dispose skips it and only the base form is disposed.
		/// </summary>
		private Container components = null;

		public EnglishToFrench()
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

		/// <summary>
		/// The agent control takes its saved state from the form's resources, and the Stop button
		/// starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(EnglishToFrench));
			this.collapsiblePanelBar1 = new CollapsiblePanelBar();
			this.collapsiblePanel1 = new CollapsiblePanel();
			this.shutdown = new LinkLabel();
			this.EngToFrench = new LinkLabel();
			this.buttonStop = new Button();
			this.buttonSpeak = new Button();
			this.richTextBoxFrench = new RichTextBox();
			this.label2 = new Label();
			this.richTextBoxEnglish = new RichTextBox();
			this.label1 = new Label();
			this.axAgent1 = new AxAgentObjects.AxAgent();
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
			this.collapsiblePanelBar1.Size = new Size(208, 280);
			this.collapsiblePanelBar1.Spacing = 8;
			this.collapsiblePanelBar1.TabIndex = 0;
			this.collapsiblePanel1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.collapsiblePanel1.BackColor = Color.AliceBlue;
			this.collapsiblePanel1.Controls.Add(this.shutdown);
			this.collapsiblePanel1.Controls.Add(this.EngToFrench);
			this.collapsiblePanel1.EndColour = Color.FromArgb(199, 212, 247);
			this.collapsiblePanel1.Image = null;
			this.collapsiblePanel1.Location = new Point(8, 8);
			this.collapsiblePanel1.MyContainer = null;
			this.collapsiblePanel1.Name = "collapsiblePanel1";
			this.collapsiblePanel1.PanelState = PanelState.Expanded;
			this.collapsiblePanel1.Size = new Size(192, 100);
			this.collapsiblePanel1.StartColour = Color.White;
			this.collapsiblePanel1.TabIndex = 0;
			this.collapsiblePanel1.TitleFont = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.collapsiblePanel1.TitleFontColour = Color.Navy;
			this.collapsiblePanel1.TitleText = "English To French";
			this.shutdown.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.shutdown.LinkBehavior = LinkBehavior.NeverUnderline;
			this.shutdown.Location = new Point(16, 64);
			this.shutdown.Name = "shutdown";
			this.shutdown.Size = new Size(136, 16);
			this.shutdown.TabIndex = 2;
			this.shutdown.TabStop = true;
			this.shutdown.Text = "Shutdown";
			this.shutdown.LinkClicked += new LinkLabelLinkClickedEventHandler(this.shutdown_LinkClicked);
			this.EngToFrench.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.EngToFrench.LinkBehavior = LinkBehavior.NeverUnderline;
			this.EngToFrench.Location = new Point(16, 32);
			this.EngToFrench.Name = "EngToFrench";
			this.EngToFrench.Size = new Size(136, 16);
			this.EngToFrench.TabIndex = 1;
			this.EngToFrench.TabStop = true;
			this.EngToFrench.Text = "English To French";
			this.buttonStop.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonStop.Location = new Point(560, 56);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.Size = new Size(56, 23);
			this.buttonStop.TabIndex = 12;
			this.buttonStop.Text = "Stop";
			this.buttonStop.Visible = false;
			this.buttonSpeak.FlatStyle = FlatStyle.System;
			this.buttonSpeak.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonSpeak.Location = new Point(560, 8);
			this.buttonSpeak.Name = "buttonSpeak";
			this.buttonSpeak.Size = new Size(75, 40);
			this.buttonSpeak.TabIndex = 11;
			this.buttonSpeak.Text = "Speak";
			this.buttonSpeak.Click += new EventHandler(this.buttonSpeak_Click);
			this.richTextBoxFrench.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.richTextBoxFrench.Location = new Point(264, 64);
			this.richTextBoxFrench.Name = "richTextBoxFrench";
			this.richTextBoxFrench.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
			this.richTextBoxFrench.Size = new Size(288, 40);
			this.richTextBoxFrench.TabIndex = 10;
			this.richTextBoxFrench.Text = "";
			this.label2.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label2.Location = new Point(208, 72);
			this.label2.Name = "label2";
			this.label2.Size = new Size(48, 23);
			this.label2.TabIndex = 9;
			this.label2.Text = "French";
			this.richTextBoxEnglish.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.richTextBoxEnglish.Location = new Point(264, 8);
			this.richTextBoxEnglish.Name = "richTextBoxEnglish";
			this.richTextBoxEnglish.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
			this.richTextBoxEnglish.Size = new Size(288, 40);
			this.richTextBoxEnglish.TabIndex = 8;
			this.richTextBoxEnglish.Text = "";
			this.label1.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label1.Location = new Point(208, 16);
			this.label1.Name = "label1";
			this.label1.Size = new Size(56, 23);
			this.label1.TabIndex = 7;
			this.label1.Text = "English";
			this.axAgent1.Enabled = true;
			this.axAgent1.Location = new Point(576, 80);
			this.axAgent1.Name = "axAgent1";
			this.axAgent1.OcxState = ((AxHost.State)resources.GetObject("axAgent1.OcxState"));
			this.axAgent1.Size = new Size(32, 32);
			this.axAgent1.TabIndex = 13;
			base.AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(640, 110);
			base.Controls.Add(this.axAgent1);
			base.Controls.Add(this.buttonStop);
			base.Controls.Add(this.buttonSpeak);
			base.Controls.Add(this.richTextBoxFrench);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.richTextBoxEnglish);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.collapsiblePanelBar1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = ((Icon)resources.GetObject("$this.Icon"));
			base.MaximizeBox = false;
			base.Name = "EnglishToFrench";
			base.SizeGripStyle = SizeGripStyle.Hide;
			this.Text = "EnglishToFrench";
			base.Load += new EventHandler(this.EnglishToFrench_Load);
			((ISupportInitialize)this.collapsiblePanelBar1).EndInit();
			this.collapsiblePanelBar1.ResumeLayout(false);
			this.collapsiblePanel1.ResumeLayout(false);
			((ISupportInitialize)this.axAgent1).EndInit();
			base.ResumeLayout(false);
		}

		private void shutdown_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Any error from unloading is swallowed so that Close is always reached.
			try
			{
				this.axAgent1.Characters.Unload("EnglishCharacterID");
				this.axAgent1.Characters.Unload("FrenchCharacterID");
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
			// nothing, not the previous text.
			this.FrenchValue = "";
			this.translate(convertValue);
			this.richTextBoxFrench.Text = this.FrenchValue;
			this.FrenchCharacter.Speak(this.FrenchValue, null);
			// The thread waits 100 ms per character, e.g. a 12-character translation gives 1200
			// ms, and the form does not respond during the wait; an empty result gives no wait.
			Thread.Sleep(this.FrenchValue.Length * 100);
		}

		private void Reco_Event(int StreamNumber, object StreamPosition, SpeechRecognitionType RecognitionType, ISpeechRecoResult Result)
		{
			// GetText(0, -1, true) returns every element of the recognized phrase with
			// replacements applied.
			string text = Result.PhraseInfo.GetText(0, -1, true);
			this.richTextBoxEnglish.Text = text;
			this.translate(text);
			// The exit phrase must match exactly after trimming, case included; a failed translate
			// also lands here because it has just set noInternetConnection.
			if (text.Trim().Equals("exit translator") || this.noInternetConnection)
			{
				// Both characters are loaded at start, so both are unloaded, whether or not the
				// English one was shown.
				try
				{
					this.axAgent1.Characters.Unload("EnglishCharacterID");
					this.axAgent1.Characters.Unload("FrenchCharacterID");
				}
				catch (Exception)
				{
				}
				this.StopSpeech();
				base.Close();
				return;
			}
			this.richTextBoxFrench.Text = this.FrenchValue;
			this.speakFrench(this.FrenchValue);
			// Reset so the next recognition starts with no leftover translation.
			this.FrenchValue = "";
		}

		private void speakFrench(string startspeaking)
		{
			// Dictation is turned off before the character speaks and turned back on by
			// StartSpeech after the pause, e.g. "bonjour" (7 characters) keeps it off for 700 ms.
			this.StopSpeech();
			this.FrenchCharacter.Speak(startspeaking, null);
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
				// Each word is escaped and followed by '+', so "good day" becomes "good+day+" and
				// empty input becomes "+".
				string text = "";
				// Split on single spaces only, so two spaces in a row add an empty word and give
				// "++".
				foreach (string word in convertValue.Split(' '))
				{
					text = text + Uri.EscapeDataString(word) + "+";
				}
				string url = "http://translate.google.com/translate_t?text=" + text + "&langpair=en|fr";
				if (url != "")
				{
					using (WebClient webClient = new WebClient())
					using (Stream stream = webClient.OpenRead(url))
					using (StreamReader streamReader = new StreamReader(stream))
					{
						string output;
						// Every line of the reply is passed on; a later line with a match
						// overwrites FrenchValue again.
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
				// Any exception from building the request or opening or reading the reply ends
				// here: the French character hides, the English one speaks this notice, and the
				// thread pauses 100 ms per character.
				string message = "You need to have a internet connection to access this feature, Good bye";
				this.FrenchCharacter.Hide(null);
				this.EnglishCharacter.Show(null);
				this.EnglishCharacter.Speak(message, null);
				Thread.Sleep(message.Length * 100);
				this.noInternetConnection = true;
			}
		}

		/// <summary>
		/// Splits one reply line on '&gt;' and takes the piece after the first one ending in
		/// "PHYSICAL", minus "&lt;/textarea": "x wrap=PHYSICAL&gt;bonjour&lt;/textarea&gt;" splits
		/// into "x wrap=PHYSICAL", "bonjour&lt;/textarea" and "", giving "bonjour". A line with no
		/// such piece leaves FrenchValue unchanged.
		/// </summary>
		private void parseTextBox(string output)
		{
			bool translationFollows = false;
			foreach (string piece in output.Split('>'))
			{
				if (translationFollows)
				{
					this.FrenchValue = piece.Replace("</textarea", "");
					break;
				}
				if (piece.EndsWith("PHYSICAL"))
				{
					translationFollows = true;
				}
			}
		}

		private void EnglishToFrench_Load(object sender, EventArgs e)
		{
			// Characters are loaded under fixed IDs that the unload calls reuse; only the French
			// one is shown at start, and LanguageID 1036 and 1033 are the Windows locale IDs for
			// French (France) and English (United States). StartSpeech runs only after both
			// character fields are set.
			this.axAgent1.Characters.Load("FrenchCharacterID", "merlin.acs");
			this.FrenchCharacter = this.axAgent1.Characters["FrenchCharacterID"];
			this.FrenchCharacter.LanguageID = 1036;
			this.FrenchCharacter.Show(null);
			this.axAgent1.Characters.Load("EnglishCharacterID", "peedy.acs");
			this.EnglishCharacter = this.axAgent1.Characters["EnglishCharacterID"];
			this.EnglishCharacter.LanguageID = 1033;
			this.StartSpeech();
		}
	}
}
