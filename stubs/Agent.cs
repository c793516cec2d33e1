// Stand-in for the Agent ActiveX control and server (AgentObjects, AxAgentObjects), which are
// not on this machine. A character file is plain text here, one animation name a line; a shown
// character is a small window with a balloon, its art a blank placeholder, and standard output
// is its loudspeaker. Events reach the handlers through the interop's _AgentEvents_SinkHelper.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AgentObjects
{
	public interface _AgentEvents
	{
		void ActiveClientChange(string param0, bool param1);
		void AgentPropertyChange();
		void DefaultCharacterChange(string param0);
		void ListenComplete(string param0, short param1);
		void ListenStart(string param0);
		void HelpComplete(string param0, string param1, short param2);
		void BalloonHide(string param0);
		void BalloonShow(string param0);
		void Size(string param0, short param1, short param2);
		void Move(string param0, short param1, short param2, short param3);
		void IdleComplete(string param0);
		void IdleStart(string param0);
		void Command(object param0);
		void Bookmark(int param0);
		void Shutdown();
		void Restart();
		void RequestComplete(object param0);
		void RequestStart(object param0);
		void Hide(string param0, short param1);
		void Show(string param0, short param1);
		void DragComplete(string param0, short param1, short param2, short param3, short param4);
		void DragStart(string param0, short param1, short param2, short param3, short param4);
		void DblClick(string param0, short param1, short param2, short param3, short param4);
		void Click(string param0, short param1, short param2, short param3, short param4);
		void DeactivateInput(string param0);
		void ActivateInput(string param0);
	}

	public delegate void _AgentEvents_ActiveClientChangeEventHandler(string param0, bool param1);
	public delegate void _AgentEvents_AgentPropertyChangeEventHandler();
	public delegate void _AgentEvents_DefaultCharacterChangeEventHandler(string param0);
	public delegate void _AgentEvents_ListenCompleteEventHandler(string param0, short param1);
	public delegate void _AgentEvents_ListenStartEventHandler(string param0);
	public delegate void _AgentEvents_HelpCompleteEventHandler(string param0, string param1, short param2);
	public delegate void _AgentEvents_BalloonHideEventHandler(string param0);
	public delegate void _AgentEvents_BalloonShowEventHandler(string param0);
	public delegate void _AgentEvents_SizeEventHandler(string param0, short param1, short param2);
	public delegate void _AgentEvents_MoveEventHandler(string param0, short param1, short param2, short param3);
	public delegate void _AgentEvents_IdleCompleteEventHandler(string param0);
	public delegate void _AgentEvents_IdleStartEventHandler(string param0);
	public delegate void _AgentEvents_CommandEventHandler(object param0);
	public delegate void _AgentEvents_BookmarkEventHandler(int param0);
	public delegate void _AgentEvents_ShutdownEventHandler();
	public delegate void _AgentEvents_RestartEventHandler();
	public delegate void _AgentEvents_RequestCompleteEventHandler(object param0);
	public delegate void _AgentEvents_RequestStartEventHandler(object param0);
	public delegate void _AgentEvents_HideEventHandler(string param0, short param1);
	public delegate void _AgentEvents_ShowEventHandler(string param0, short param1);
	public delegate void _AgentEvents_DragCompleteEventHandler(string param0, short param1, short param2, short param3, short param4);
	public delegate void _AgentEvents_DragStartEventHandler(string param0, short param1, short param2, short param3, short param4);
	public delegate void _AgentEvents_DblClickEventHandler(string param0, short param1, short param2, short param3, short param4);
	public delegate void _AgentEvents_ClickEventHandler(string param0, short param1, short param2, short param3, short param4);
	public delegate void _AgentEvents_DeactivateInputEventHandler(string param0);
	public delegate void _AgentEvents_ActivateInputEventHandler(string param0);

	/// <summary>A request handed to RequestStart and RequestComplete.</summary>
	public class IAgentCtlRequest
	{
		public int Status;
	}

	public class IAgentCtlCommands
	{
		private ArrayList names = new ArrayList();

		public void RemoveAll()
		{
			names.Clear();
		}

		/// <summary>
		/// Only the name is kept. Caption, Voice, Enabled and Visible are ignored here, whereas the
		/// Agent control uses Caption and Voice for its command menu and speech input.
		/// </summary>
		public object Add(string Name, object Caption, object Voice, object Enabled, object Visible)
		{
			names.Add(Name);
			return Name;
		}
	}

	public interface IAgentCtlCharacterEx
	{
		IAgentCtlRequest Show(object Fast);
		IAgentCtlRequest Hide(object Fast);
		IAgentCtlRequest Speak(object Text, object Url);
		IAgentCtlRequest Play(string Animation);
		void Stop(object Request);
		bool Visible { get; }
		int LanguageID { get; set; }
		IEnumerable AnimationNames { get; }
		IAgentCtlCommands Commands { get; }
	}

	/// <summary>The characters loaded into one control, by their IDs.</summary>
	public class IAgentCtlCharacters
	{
		private AxAgentObjects.AxAgent owner;
		private Hashtable loaded = new Hashtable();

		internal IAgentCtlCharacters(AxAgentObjects.AxAgent owner)
		{
			this.owner = owner;
		}

		public IAgentCtlCharacterEx this[string CharacterID]
		{
			get
			{
				if(!loaded.ContainsKey(CharacterID)) throw new ArgumentException("No character is loaded as " + CharacterID);
				return (IAgentCtlCharacterEx)loaded[CharacterID];
			}
		}

		/// <summary>
		/// Loads a character file: as given, else from the chars folder beside the executable.
		/// </summary>
		public IAgentCtlRequest Load(string CharacterID, object LoadKey)
		{
			string file = Convert.ToString(LoadKey);
			if(!File.Exists(file)) file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chars"), Path.GetFileName(file));
			if(!File.Exists(file)) throw new FileNotFoundException("Character file not found", Convert.ToString(LoadKey));

			// The Agent control loads a binary .acs character file. Here each non-blank, trimmed
			// line of a text file is taken as an animation name. The display name is the file name
			// with its first letter raised, so robot.txt gives Robot.
			ArrayList names = new ArrayList();
			foreach(string line in File.ReadAllLines(file))
			{
				if(line.Trim().Length > 0) names.Add(line.Trim());
			}
			string name = Path.GetFileNameWithoutExtension(file);
			name = name.Substring(0, 1).ToUpper() + name.Substring(1);
			loaded[CharacterID] = new Character(owner, CharacterID, name, (string[])names.ToArray(typeof(string)));
			return new IAgentCtlRequest();
		}

		public void Unload(string CharacterID)
		{
			Character character = (Character)this[CharacterID];
			loaded.Remove(CharacterID);
			character.Close();
		}
	}

	internal class Character : IAgentCtlCharacterEx
	{
		private AxAgentObjects.AxAgent owner;
		private string id;
		private string name;
		private string[] animations;
		private IAgentCtlCommands commands = new IAgentCtlCommands();
		private CharacterWindow window;
		private bool visible = false;
		private int languageID = 0x409;

		public Character(AxAgentObjects.AxAgent owner, string id, string name, string[] animations)
		{
			this.owner = owner;
			this.id = id;
			this.name = name;
			this.animations = animations;
		}

		public bool Visible { get { return visible; } }
		public int LanguageID { get { return languageID; } set { languageID = value; } }
		public IEnumerable AnimationNames { get { return animations; } }
		public IAgentCtlCommands Commands { get { return commands; } }

		public IAgentCtlRequest Show(object Fast)
		{
			visible = true;
			OnWindowThread(delegate
			{
				if(window == null || window.IsDisposed) window = new CharacterWindow(this, name);
				window.Show();
			});
			owner.Sink.Show(id, 1);
			return new IAgentCtlRequest();
		}

		public IAgentCtlRequest Hide(object Fast)
		{
			if(!visible) return new IAgentCtlRequest();
			visible = false;
			OnWindowThread(delegate { if(window != null) window.Hide(); });
			owner.Sink.Hide(id, 1);
			return new IAgentCtlRequest();
		}

		public IAgentCtlRequest Speak(object Text, object Url)
		{
			string text = Convert.ToString(Text);
			return Request(name + ": " + text, text);
		}

		public IAgentCtlRequest Play(string Animation)
		{
			if(Array.IndexOf(animations, Animation) == -1) throw new ArgumentException("No animation named " + Animation);
			return Request(name + " plays " + Animation, "(" + Animation + ")");
		}

		public void Stop(object Request)
		{
			Say(name + " stops");
			OnWindowThread(delegate { if(window != null) window.Balloon = ""; });
		}

		internal void Close()
		{
			if(visible) Hide(null);
			OnWindowThread(delegate { if(window != null) window.Close(); window = null; });
		}

		internal void Clicked(MouseEventArgs e)
		{
			short button = (short)(e.Button == MouseButtons.Right ? 2 : 1);
			// The Shift argument is fixed at 0 here, whereas the Agent control reports the keys
			// held down during the click.
			owner.Sink.Click(id, button, 0, (short)e.X, (short)e.Y);
		}

		/// <summary>
		/// The Agent control queues requests and raises RequestComplete when the speech or
		/// animation ends. Here RequestStart and RequestComplete both fire on the calling thread
		/// before the call returns, and Status stays 0.
		/// </summary>
		private IAgentCtlRequest Request(string line, string balloon)
		{
			IAgentCtlRequest request = new IAgentCtlRequest();
			owner.Sink.RequestStart(request);
			Say(line);
			OnWindowThread(delegate { if(window != null) window.Balloon = balloon; });
			owner.Sink.RequestComplete(request);
			return request;
		}

		private static void Say(string line)
		{
			lock(typeof(Character))
			{
				Console.Out.WriteLine(line);
				Console.Out.Flush();
			}
		}

		// Calls come from worker threads too; the window lives on the control's thread.
		private void OnWindowThread(MethodInvoker action)
		{
			if(owner.IsHandleCreated && owner.InvokeRequired) owner.BeginInvoke(action);
			else action();
		}
	}

	internal class CharacterWindow : Form
	{
		private Label balloon = new Label();
		private Panel art = new Panel();

		public CharacterWindow(Character character, string name)
		{
			Text = name;
			Name = name;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - 220, 40);
			ClientSize = new Size(200, 130);
			balloon.Dock = DockStyle.Top;
			balloon.Height = 64;
			balloon.BackColor = Color.LightYellow;
			art.Dock = DockStyle.Fill;
			art.BackColor = Color.White;
			art.MouseClick += delegate(object sender, MouseEventArgs e) { character.Clicked(e); };
			Controls.Add(art);
			Controls.Add(balloon);
		}

		public string Balloon
		{
			get { return balloon.Text; }
			set { balloon.Text = value; }
		}
	}
}

namespace AxAgentObjects
{
	using AgentObjects;

	/// <summary>The Agent control that a form hosts.</summary>
	public class AxAgent : Control, ISupportInitialize
	{
		private IAgentCtlCharacters characters;
		private _AgentEvents_SinkHelper sink = new _AgentEvents_SinkHelper();

		public AxAgent()
		{
			characters = new IAgentCtlCharacters(this);
		}

		/// <summary>
		/// This value is stored but never read, since this class derives from Control. An AxHost
		/// wrapper restores the ActiveX control's saved properties from OcxState.
		/// </summary>
		public AxHost.State OcxState { get; set; }
		public ContainerControl ContainingControl { get; set; }
		public IAgentCtlCharacters Characters { get { return characters; } }
		internal _AgentEvents_SinkHelper Sink { get { return sink; } }

		public void BeginInit() { }
		public void EndInit() { }

		public event _AgentEvents_ShowEventHandler ShowEvent
		{
			add { sink.m_ShowDelegate += value; }
			remove { sink.m_ShowDelegate -= value; }
		}

		public event _AgentEvents_HideEventHandler HideEvent
		{
			add { sink.m_HideDelegate += value; }
			remove { sink.m_HideDelegate -= value; }
		}

		public event _AgentEvents_RequestStartEventHandler RequestStart
		{
			add { sink.m_RequestStartDelegate += value; }
			remove { sink.m_RequestStartDelegate -= value; }
		}

		public event _AgentEvents_RequestCompleteEventHandler RequestComplete
		{
			add { sink.m_RequestCompleteDelegate += value; }
			remove { sink.m_RequestCompleteDelegate -= value; }
		}

		public event _AgentEvents_ClickEventHandler ClickEvent
		{
			add { sink.m_ClickDelegate += value; }
			remove { sink.m_ClickDelegate -= value; }
		}
	}
}
