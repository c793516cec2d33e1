/*
 * Lets a user play the animations of a character loaded into an Agent control, either by picking a
 * list entry or by speaking its name. On load, the form loads a character under one fixed ID,
 * fills the list from its animation names and starts speech. Recognized phrases are written into a
 * text box whose text colour matches its background. Its TextChanged handler routes "stop", "load
 * character" or an animation name to the same handlers the buttons and list use. Loading another
 * character rebuilds both the list and the grammar from the new animation names, so they stay
 * matched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpeechStudio
{
	/// <summary>
	/// Demos the animations for an agent
	/// </summary>
	public partial class AnimationBox : Form
	{
		private System.Windows.Forms.ListBox listBox1;
		private AxAgentObjects.AxAgent axAgent1;
        /// <summary>
        /// Character loaded under the ID "EnglishCharacterID"; reassigned on every load and used by
        /// all play, stop and grammar code.
        /// </summary>
        private AgentObjects.IAgentCtlCharacterEx EnglishCharacter; 

// **********   Begin Speech

		// Declare the RecoContext object, an instance of the
		// SpSharedRecoContext class that is defined by SAPI.
		private SpeechLib.SpSharedRecoContext objRecoContext = null;

		// Declare the grammar.
		private SpeechLib.ISpeechRecoGrammar grammar = null;

		// Enable/disable the speech recognition engine.
		private bool speechEnabled = false;

		/// <summary>
		/// Rule refilled by RebuildGrammar with one phrase per animation plus "stop" and "load
		/// character".
		/// </summary>
		private SpeechLib.ISpeechGrammarRule ruleListItems;
		private System.Windows.Forms.TextBox spokenText;
        private System.Windows.Forms.Button buttonPlay;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Button buttonLoad;
		
		// Enable initialization of speech
		private bool speechInitialized = false;

// **********   End Speech


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AnimationBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AnimationBox));

			this.listBox1 = new System.Windows.Forms.ListBox();
			this.axAgent1 = new AxAgentObjects.AxAgent();
			this.spokenText = new System.Windows.Forms.TextBox();
			this.buttonPlay = new System.Windows.Forms.Button();
			this.buttonStop = new System.Windows.Forms.Button();
			this.buttonLoad = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.axAgent1)).BeginInit();
			this.SuspendLayout();
			//
			// listBox1
			//
			this.listBox1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
			this.listBox1.Font = new System.Drawing.Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
			this.listBox1.ItemHeight = 15;
			this.listBox1.Location = new System.Drawing.Point(8, 24);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(232, 379);
			this.listBox1.TabIndex = 0;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listbox_selectedIndexChanged);
			//
			// axAgent1
			//
			this.axAgent1.Enabled = true;
			this.axAgent1.Location = new System.Drawing.Point(16, 432);
			this.axAgent1.Name = "axAgent1";
			this.axAgent1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAgent1.OcxState")));
			this.axAgent1.Size = new System.Drawing.Size(32, 32);
			this.axAgent1.TabIndex = 1;
			//
			// spokenText
			//
			this.spokenText.BackColor = Color.CornflowerBlue;
			this.spokenText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.spokenText.ForeColor = Color.CornflowerBlue;
			this.spokenText.Location = new System.Drawing.Point(16, 0);
			this.spokenText.Name = "spokenText";
			this.spokenText.Size = new System.Drawing.Size(216, 13);
			this.spokenText.TabIndex = 2; 
			this.spokenText.Text = "";
			this.spokenText.TextChanged += new System.EventHandler(this.spokenText_TextChanged);
			// 
			// buttonPlay
			// 
			this.buttonPlay.FlatStyle = FlatStyle.System;
			this.buttonPlay.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonPlay.Location = new System.Drawing.Point(8, 416);
			this.buttonPlay.Name = "buttonPlay";
			this.buttonPlay.TabIndex = 3;
			this.buttonPlay.Text = "Play";
			this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
			// 
			// buttonStop
			// 
			this.buttonStop.FlatStyle = FlatStyle.System;
			this.buttonStop.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonStop.Location = new System.Drawing.Point(88, 416);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.TabIndex = 4;
			this.buttonStop.Text = "Stop";
			this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			// 
			// buttonLoad
			// 
			this.buttonLoad.FlatStyle = FlatStyle.System;
			this.buttonLoad.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonLoad.Location = new System.Drawing.Point(168, 416);
			this.buttonLoad.Name = "buttonLoad";
			this.buttonLoad.TabIndex = 5;
			this.buttonLoad.Text = "Load";
			this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
			// 
			// AnimationBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = Color.CornflowerBlue;
			this.ClientSize = new System.Drawing.Size(248, 454);
			this.Controls.Add(this.buttonLoad);
			this.Controls.Add(this.buttonStop);
			this.Controls.Add(this.buttonPlay);
			this.Controls.Add(this.spokenText);
			this.Controls.Add(this.axAgent1);
			this.Controls.Add(this.listBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "AnimationBox";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "AnimationBox";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frm_closing);
			this.Load += new System.EventHandler(this.AnimationBox_Load);
			((System.ComponentModel.ISupportInitialize)(this.axAgent1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void AnimationBox_Load(object sender, System.EventArgs e)
		{
			// The character has to be loaded first, because the list is filled from its
			// AnimationNames.
			loadAgent("merlin.acs");

			foreach (string anim in this.EnglishCharacter.AnimationNames) listBox1.Items.Add(anim);
			
			InitializeSpeech(); 
		}

		private void buttonPlay_Click(object sender, System.EventArgs e)
		{
			int i = listBox1.SelectedIndex;
			// SelectedIndex is -1 when nothing is selected, so nothing plays.
			if (i == -1) return;

			string anim = listBox1.Items[i].ToString();
			EnglishCharacter.Play(anim);
		}

		private void buttonStop_Click(object sender, System.EventArgs e)
		{			
			EnglishCharacter.Stop(null);
		}

		private void buttonLoad_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();

			ofd.AddExtension = true;
			ofd.Filter = @"Microsoft Agent Characters (*.acs)|*.acs";
			ofd.FilterIndex = 1;
			ofd.RestoreDirectory = true;			

			if(ofd.ShowDialog() != DialogResult.OK) return;
			
			unloadAgent(); 
			loadAgent(ofd.FileName);

			listBox1.Items.Clear();
			foreach (string anim in this.EnglishCharacter.AnimationNames) listBox1.Items.Add(anim);

			// Rebuilt after the list so that the spoken phrases match the new character's
			// animations; it quietly returns false when speech is off.
			RebuildGrammar(); 
			
            this.AcceptButton = buttonPlay;

			EnglishCharacter.Show(null);
			buttonPlay.Enabled = true;
			buttonStop.Enabled = true;
			
			// Commands are cleared first, so the character's menu ends up holding only the Options
			// entry.
			EnglishCharacter.Commands.RemoveAll();	
            EnglishCharacter.Commands.Add("CharacterOptions", "&Options...", null, null, null);
		
		}

		private void listbox_selectedIndexChanged(object sender, System.EventArgs e)
		{
			EnglishCharacter.Stop(null);
			// Stops the running animation before playing the newly selected one, so it starts at
			// once.
			buttonPlay_Click(sender, e);
		}

		private void loadAgent(string agentName)
		{   
			// Only one character ID is used, so any character already under that ID is removed
			// before Load reuses it.
			unloadAgent();

			// Load  agent
			axAgent1.Characters.Load("EnglishCharacterID", agentName);
            EnglishCharacter = axAgent1.Characters["EnglishCharacterID"];
            EnglishCharacter.LanguageID = 0x409;

			EnglishCharacter.Show(null);
		}

		private void unloadAgent()
		{
			// Any error from Unload is ignored, so callers can unload without first checking that
			// a character is loaded.
			try
			{
				axAgent1.Characters.Unload("EnglishCharacterID");
			} 
			catch { }
		}
		
// **********   Begin Speech 

		public void RecoContext_Hypothesis(int StreamNumber, object StreamPosition, SpeechLib.ISpeechRecoResult Result)
		{			
			// Partial results also reach spokenText, so a command can run as soon as a hypothesis
			// matches it.
			spokenText.Text = Result.PhraseInfo.GetText(0, -1, true);		
		}

		public void RecoContext_Recognition(int StreamNumber, object StreamPosition, SpeechLib.SpeechRecognitionType RecognitionType, SpeechLib.ISpeechRecoResult Result)
		{	
			// A TextBox raises TextChanged only when the text differs, so a final result equal to
			// the last hypothesis does not run the command twice. The text is then cleared, so that
			// the next utterance runs even when it is the same phrase.
			spokenText.Text = Result.PhraseInfo.GetText(0, -1, true);
			spokenText.Text = "";
		}

		public bool RebuildGrammar()
		{
			// Returns false when speech is off, in the designer, or when building the grammar fails.
			if(!speechEnabled || DesignMode) return false;

			// Each phrase gets its own rule number. With three animations, they get 1 to 3, "stop"
			// gets 4 and "load character" gets 5.
			int rule = 0;
			object propValue = "";

			try
			{
				// Clear grammar
				ruleListItems.Clear();			

				foreach (string anim in this.EnglishCharacter.AnimationNames)
				{					
					rule += 1;
					ruleListItems.InitialState.AddWordTransition(null, anim, " ", SpeechLib.SpeechGrammarWordType.SGLexical, anim, rule, ref propValue, 1F);
				}
				
				rule += 1;
				ruleListItems.InitialState.AddWordTransition(null, "stop", " ", SpeechLib.SpeechGrammarWordType.SGLexical, "stop", rule, ref propValue, 1F);						
				
				rule += 1;
				ruleListItems.InitialState.AddWordTransition(null, "load character", " ", SpeechLib.SpeechGrammarWordType.SGLexical, "load character", rule, ref propValue, 1F);

				grammar.Rules.Commit();
			} 
			catch
			{
				// An exception while clearing, adding or committing returns false, and the rule
				// may be left only partly filled.
				return false;
			}

			return true;
		}

		private bool EnableSpeech()
		{
			if (DesignMode) return false;

			// The first call runs the full initialization; later calls only refresh the grammar
			// for the current character.
			if(!speechInitialized)
				InitializeSpeech();
			else
				RebuildGrammar();

			objRecoContext.State = SpeechLib.SpeechRecoContextState.SRCS_Enabled;
			return true;
		}

		private bool DisableSpeech()
		{
			// Does nothing in the designer; otherwise stops listening only if speech was set up.
			if(DesignMode) return false;

			// Set the engine to not listen.
			if(speechInitialized) objRecoContext.State = SpeechLib.SpeechRecoContextState.SRCS_Disabled;

			return true;
		}

// **********   End Speech
		
// **********   Event procedures for the spoken text

		private void spokenText_TextChanged(object sender, System.EventArgs e)
		{
			// Commands are compared after trimming, but animation names below must match the text
			// exactly, including case.
			if(spokenText.Text.Trim().Equals("stop"))
			{
				buttonStop_Click(sender, e);
				return;
			}
			else if(spokenText.Text.Trim().Equals("load character"))
			{
				buttonLoad_Click(sender, e);
				return;
			}

			// loop thru the listbox to select the proper item
				foreach (String anim in this.EnglishCharacter.AnimationNames)
				{
					if (spokenText.Text.Equals(anim))
					{ 
						int i = listBox1.Items.IndexOf(anim);
						// The index that is already picked raises no SelectedIndexChanged, so it plays here.
						if (listBox1.SelectedIndex == i) listbox_selectedIndexChanged(sender, e);
						// Setting a different index raises SelectedIndexChanged, which stops the
						// current animation and plays the new one.
						listBox1.SelectedIndex = i;
					}
				}
		}

		private void frm_closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Releases the character when the form closes.
			unloadAgent();
		}

	}


}
