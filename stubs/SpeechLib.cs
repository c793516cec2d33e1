// Stand-in for the SAPI shared speech recognizer (SpeechLib), a device and engine that are not on
// this machine. Its microphone is standard input: each line is one utterance, heard by every
// enabled context of the process. Command rules recognize the phrases they hold (case and spacing
// aside); dictation recognizes every utterance as it was said.
using System;
using System.Collections;
using System.Threading;

namespace SpeechLib
{
	public enum SpeechRecoContextState { SRCS_Disabled = 0, SRCS_Enabled = 1 }
	public enum SpeechRuleState { SGDSInactive = 0, SGDSActive = 1, SGDSActiveWithAutoPause = 3 }
	public enum SpeechRuleAttributes { SRATopLevel = 1, SRADefaultToActive = 2, SRAExport = 4, SRAImport = 8, SRAInterpreter = 16, SRADynamic = 32 }
	public enum SpeechGrammarWordType { SGDisplay = 0, SGLexical = 1, SGPronounciation = 2 }
	public enum SpeechRecognitionType { SRTStandard = 0, SRTAutopause = 1, SRTEmulated = 2 }
	public enum SpeechLoadOption { SLOStatic = 0, SLODynamic = 1 }

	public delegate void _ISpeechRecoContextEvents_HypothesisEventHandler(int StreamNumber, object StreamPosition, ISpeechRecoResult Result);
	public delegate void _ISpeechRecoContextEvents_RecognitionEventHandler(int StreamNumber, object StreamPosition, SpeechRecognitionType RecognitionType, ISpeechRecoResult Result);

	public interface ISpeechRecoResult { ISpeechPhraseInfo PhraseInfo { get; } }
	public interface ISpeechPhraseInfo { string GetText(int StartElement, int Elements, bool UseReplacements); }

	public interface ISpeechRecoGrammar
	{
		ISpeechGrammarRules Rules { get; }
		void CmdSetRuleState(string Name, SpeechRuleState State);
		void DictationLoad(string TopicName, SpeechLoadOption LoadOption);
		void DictationSetState(SpeechRuleState State);
	}

	public interface ISpeechGrammarRules
	{
		ISpeechGrammarRule Add(string RuleName, SpeechRuleAttributes Attributes, int RuleId);
		void Commit();
	}

	public interface ISpeechGrammarRule
	{
		ISpeechGrammarRuleState InitialState { get; }
		void Clear();
	}

	public interface ISpeechGrammarRuleState
	{
		/// <summary>
		/// In this stub each call only records the whole Words string as one phrase of the rule and
		/// ignores the destination state, separators, word type, property and weight, whereas SAPI
		/// builds a transition to DestState from those arguments.
		/// </summary>
		void AddWordTransition(ISpeechGrammarRuleState DestState, string Words, string Separators, SpeechGrammarWordType Type, string PropertyName, int PropertyId, ref object PropertyValue, float Weight);
	}

	/// <summary>
	/// The microphone: standard input, one line an utterance, read on a thread of its own.
	/// </summary>
	public static class Microphone
	{
		private static Thread listener;

		internal static void Start()
		{
			lock(typeof(Microphone))
			{
				if(listener != null) return;
				listener = new Thread(Listen);
				listener.IsBackground = true;
				listener.Start();
			}
		}

		private static void Listen()
		{
			string line;
			while((line = Console.In.ReadLine()) != null) Hear(line);
		}

		/// <summary>Every enabled context of the process hears the utterance.</summary>
		public static void Hear(string utterance)
		{
			foreach(SpSharedRecoContext context in SpSharedRecoContext.All()) context.Hear(utterance);
		}
	}

	public class SpSharedRecoContext
	{
		private static ArrayList contexts = new ArrayList();
		private System.Windows.Forms.Control thread;
		private ArrayList grammars = new ArrayList();

		public event _ISpeechRecoContextEvents_HypothesisEventHandler Hypothesis;
		public event _ISpeechRecoContextEvents_RecognitionEventHandler Recognition;

		public SpSharedRecoContext()
		{
			State = SpeechRecoContextState.SRCS_Enabled;
			// Events are raised on the thread that created the context, a form's UI thread, through
			// a window of that thread's own.
			if(SynchronizationContext.Current != null)
			{
				thread = new System.Windows.Forms.Control();
				thread.CreateControl();
			}
			lock(contexts) contexts.Add(this);
			Microphone.Start();
		}

		public SpeechRecoContextState State { get; set; }

		/// <summary>
		/// GrammarId is ignored here; each call gives a new, empty grammar of this context.
		/// </summary>
		public ISpeechRecoGrammar CreateGrammar(object GrammarId)
		{
			Grammar grammar = new Grammar();
			lock(grammars) grammars.Add(grammar);
			return grammar;
		}

		internal static SpSharedRecoContext[] All()
		{
			lock(contexts) return (SpSharedRecoContext[])contexts.ToArray(typeof(SpSharedRecoContext));
		}

		internal void Hear(string utterance)
		{
			if(State != SpeechRecoContextState.SRCS_Enabled) return;
			string text = null;
			lock(grammars)
			{
				foreach(Grammar grammar in grammars)
				{
					text = grammar.Match(utterance);
					if(text != null) break;
				}
				if(text == null)
				{
					foreach(Grammar grammar in grammars)
					{
						if(grammar.Dictating) text = utterance.Trim();
					}
				}
			}
			if(text == null) return;

			Result result = new Result(text);
			System.Windows.Forms.MethodInvoker raise = delegate
			{
				// Here Hypothesis fires once with the finished text just before Recognition,
				// whereas SAPI raises hypotheses while the phrase is still being heard.
				if(Hypothesis != null) Hypothesis(1, 0, result);
				if(Recognition != null) Recognition(1, 0, SpeechRecognitionType.SRTStandard, result);
			};
			if(thread == null)
			{
				raise();
				return;
			}
			try
			{
				thread.BeginInvoke(raise);
			}
			catch(Exception)
			{
				// The thread that created the context is gone: it hears no more.
				lock(contexts) contexts.Remove(this);
			}
		}
	}

	internal class Result : ISpeechRecoResult, ISpeechPhraseInfo
	{
		private string[] words;

		public Result(string text)
		{
			words = text.Split(' ');
		}

		public ISpeechPhraseInfo PhraseInfo { get { return this; } }

		/// <summary>
		/// UseReplacements is ignored here, so the words come back exactly as stored; SAPI applies
		/// its display replacements when it is true.
		/// </summary>
		public string GetText(int StartElement, int Elements, bool UseReplacements)
		{
			int count = (Elements < 0) ? words.Length - StartElement : Elements;
			return String.Join(" ", words, StartElement, count);
		}
	}

	internal class Grammar : ISpeechRecoGrammar, ISpeechGrammarRules
	{
		private ArrayList rules = new ArrayList();
		private bool dictating = false;

		public ISpeechGrammarRules Rules { get { return this; } }
		internal bool Dictating { get { return dictating; } }

		public ISpeechGrammarRule Add(string RuleName, SpeechRuleAttributes Attributes, int RuleId)
		{
			Rule rule = new Rule(RuleName);
			rules.Add(rule);
			return rule;
		}

		public void Commit()
		{
			foreach(Rule rule in rules) rule.Commit();
		}

		public void CmdSetRuleState(string Name, SpeechRuleState State)
		{
			foreach(Rule rule in rules)
			{
				if(rule.Name == Name) rule.Active = (State != SpeechRuleState.SGDSInactive);
			}
		}

		/// <summary>
		/// This stub loads no topic, so dictation needs only DictationSetState to take effect; SAPI
		/// loads the named dictation topic here.
		/// </summary>
		public void DictationLoad(string TopicName, SpeechLoadOption LoadOption)
		{
		}

		public void DictationSetState(SpeechRuleState State)
		{
			dictating = (State != SpeechRuleState.SGDSInactive);
		}

		internal string Match(string utterance)
		{
			string said = Rule.Normalize(utterance);
			foreach(Rule rule in rules)
			{
				if(!rule.Active) continue;
				foreach(string phrase in rule.Committed)
				{
					if(Rule.Normalize(phrase) == said) return phrase;
				}
			}
			return null;
		}
	}

	internal class Rule : ISpeechGrammarRule, ISpeechGrammarRuleState
	{
		private ArrayList pending = new ArrayList();
		internal string[] Committed = new string[0];
		internal string Name;
		internal bool Active = false;

		public Rule(string name)
		{
			Name = name;
		}

		public ISpeechGrammarRuleState InitialState { get { return this; } }

		public void Clear()
		{
			pending.Clear();
		}

		public void AddWordTransition(ISpeechGrammarRuleState DestState, string Words, string Separators, SpeechGrammarWordType Type, string PropertyName, int PropertyId, ref object PropertyValue, float Weight)
		{
			pending.Add(Words);
		}

		internal void Commit()
		{
			Committed = (string[])pending.ToArray(typeof(string));
		}

		internal static string Normalize(string text)
		{
			return String.Join(" ", text.ToLower().Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
