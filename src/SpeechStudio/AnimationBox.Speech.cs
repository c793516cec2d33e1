using System;
using SpeechLib;

namespace SpeechStudio
{
	public partial class AnimationBox
	{
		/// <summary>
		/// Creates the shared recognition context and its one dynamic command rule, fills the
		/// rule and makes it active.
		/// </summary>
		private void InitializeSpeech()
		{
			objRecoContext = new SpSharedRecoContext();
			objRecoContext.Hypothesis += new _ISpeechRecoContextEvents_HypothesisEventHandler(RecoContext_Hypothesis);
			objRecoContext.Recognition += new _ISpeechRecoContextEvents_RecognitionEventHandler(RecoContext_Recognition);

			grammar = objRecoContext.CreateGrammar(0);
			ruleListItems = grammar.Rules.Add("ListItemsRule", SpeechRuleAttributes.SRATopLevel | SpeechRuleAttributes.SRADynamic, 1);

			speechEnabled = true;
			speechInitialized = true;
			RebuildGrammar();
			grammar.CmdSetRuleState("ListItemsRule", SpeechRuleState.SGDSActive);
		}
	}
}
