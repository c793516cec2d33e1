using System;
using SpeechLib;

namespace SpeechStudio
{
	public partial class EnglishToFrench
	{
		/// <summary>
		/// Turns dictation on. The context and its grammar are made the first time only, since
		/// StopSpeech turns dictation off while the character speaks and this turns it on again.
		/// </summary>
		private void StartSpeech()
		{
			if(this.objRecoContext == null)
			{
				this.objRecoContext = new SpSharedRecoContext();
				this.objRecoContext.Recognition += new _ISpeechRecoContextEvents_RecognitionEventHandler(this.Reco_Event);
				this.grammar = this.objRecoContext.CreateGrammar(0);
				this.grammar.DictationLoad("", SpeechLoadOption.SLOStatic);
			}
			this.grammar.DictationSetState(SpeechRuleState.SGDSActive);
		}
	}
}
