using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpeechStudio.Tests
{
	/// <summary>
	/// Starts a window as Main does, on a UI thread of its own, and reaches into it.
	/// </summary>
	public class Ui : IDisposable
	{
		public Form Form;
		private Thread thread;
		private StringWriter output = new StringWriter();

		/// <summary>Starts the window in the folder given, the test's own by default.</summary>
		public Ui(string window, string folder = null)
		{
			Environment.CurrentDirectory = folder ?? AppDomain.CurrentDomain.BaseDirectory;
			Console.SetOut(TextWriter.Synchronized(output));
			bool idle = false;
			Exception failed = null;
			Form[] before = Application.OpenForms.Cast<Form>().ToArray();
			thread = new Thread(() =>
			{
				Application.ThreadException += (sender, e) => failed = e.Exception;
				try { Program.Main(new string[] { window }); }
				catch(Exception e) { failed = e; }
				if(failed == null) failed = new Exception("Main returned");
			});
			// The window's thread is idle only once its Load handler has run and it is shown.
			// Showing a window pumps messages too, before and during its Load handler; idle counts
			// only in the message loop that Application.Run runs.
			EventHandler onIdle = (sender, e) =>
			{
				if(Thread.CurrentThread != thread) return;
				string[] showing = { "SetVisibleCore", "CreateHandle", "CreateControl", "OnLoad", "ShowDialog" };
				idle = !new System.Diagnostics.StackTrace().GetFrames().Any(f => showing.Contains(f.GetMethod().Name));
			};
			Application.Idle += onIdle;
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			WaitFor(() => idle || failed != null, 30);
			Application.Idle -= onIdle;
			if(failed != null) throw new Exception(window + " failed", failed);
			Form = (Form)WaitFor(() => failed != null ? throw new Exception(window + " failed", failed) : Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Name == window && !before.Contains(form)));
		}

		/// <summary>What the characters said so far.</summary>
		public string Said { get { return output.ToString(); } }

		public static Form Find(string name)
		{
			foreach(Form form in Application.OpenForms)
			{
				if(form.Name == name || form.GetType().Name == name) return form;
			}
			return null;
		}

		/// <summary>A dialog, once it is shown and its modal loop runs.</summary>
		public static Form Dialog(string name)
		{
			Form dialog = (Form)WaitFor(() => { Form found = Find(name); return found != null && found.Visible ? found : null; });
			Thread.Sleep(500);
			return dialog;
		}

		/// <summary>Closes a dialog as its Close button does, and waits until the window that
		/// showed it has closed it, so that the window goes on before the test does.</summary>
		public static void CloseDialog(Form dialog)
		{
			for(int tries = 0; tries < 5 && !dialog.IsDisposed; tries++)
			{
				if(Find(dialog.Name) == dialog) dialog.Invoke((MethodInvoker)delegate { dialog.DialogResult = DialogResult.Cancel; });
				try { WaitFor(() => dialog.IsDisposed, 2); }
				catch(TimeoutException) { }
			}
		}

		public static object WaitFor(Func<object> found, int seconds = 20)
		{
			DateTime until = DateTime.Now.AddSeconds(seconds);
			while(DateTime.Now < until)
			{
				object value = found();
				if(value != null && !false.Equals(value)) return value;
				Thread.Sleep(50);
			}
			throw new TimeoutException("Waited in vain; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.Name + (f.Visible ? "" : " (hidden)"))));
		}

		public void WaitSaid(string text, int seconds = 20)
		{
			WaitFor(() => Said.Contains(text), seconds);
		}

		/// <summary>Runs the action on the window's thread.</summary>
		public void Do(Action action)
		{
			Exception error = null;
			Form.Invoke((MethodInvoker)delegate
			{
				try { action(); }
				catch(Exception e) { error = e; }
			});
			if(error != null) throw new Exception("On the UI thread", error);
		}

		public T On<T>(Func<T> value)
		{
			T result = default(T);
			Do(() => result = value());
			return result;
		}

		/// <summary>Starts the action on the window's thread without waiting, for modal dialogs.</summary>
		public void Begin(Action action)
		{
			Form.BeginInvoke((MethodInvoker)delegate { action(); });
		}

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
		}

		public static object Call(object owner, string method, params object[] args)
		{
			try
			{
				return owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, args);
			}
			catch(TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public T Get<T>(string field)
		{
			return Get<T>(Form, field);
		}

		/// <summary>Calls a member of the window on its thread.</summary>
		public object Call(string method, params object[] args)
		{
			return On(() => Call(Form, method, args));
		}

		/// <summary>Answers the open file dialog with a file.</summary>
		public void AnswerFileDialog(string file)
		{
			Form dialog = (Form)WaitFor(() =>
			{
				foreach(Form form in Application.OpenForms)
				{
					if(form.GetType().Namespace == "System.Windows.Forms" && form.Visible) return form;
				}
				return null;
			});
			dialog.Invoke((MethodInvoker)delegate
			{
				ComboBox name = (ComboBox)FindControl(dialog, c => c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown);
				name.Text = file;
				Button open = (Button)FindControl(dialog, c => c is Button && c.Text.Replace("&", "") == "Open");
				open.PerformClick();
			});
		}

		public static Control FindControl(Control parent, Func<Control, bool> match)
		{
			foreach(Control child in parent.Controls)
			{
				if(match(child)) return child;
				Control found = FindControl(child, match);
				if(found != null) return found;
			}
			return null;
		}

		public void Dispose()
		{
			try
			{
				if(!Form.IsDisposed) Form.Invoke((MethodInvoker)delegate { if(!Form.IsDisposed) Form.Close(); });
			}
			catch(Exception)
			{
			}
			thread.Join(10000);
			Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		}
	}
}
