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

		public Ui(string window)
		{
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			Console.SetOut(TextWriter.Synchronized(output));
			bool idle = false;
			Form[] before = Application.OpenForms.Cast<Form>().ToArray();
			thread = new Thread(() => Program.Main(new string[] { window }));
			// The window's thread is idle only once its Load handler has run and it is shown.
			EventHandler onIdle = (sender, e) => { if(Thread.CurrentThread == thread) idle = true; };
			Application.Idle += onIdle;
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			WaitFor(() => idle);
			Application.Idle -= onIdle;
			Form = (Form)WaitFor(() => Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Name == window && !before.Contains(form)));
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

		public static object WaitFor(Func<object> found, int seconds = 20)
		{
			DateTime until = DateTime.Now.AddSeconds(seconds);
			while(DateTime.Now < until)
			{
				object value = found();
				if(value != null && !false.Equals(value)) return value;
				Thread.Sleep(50);
			}
			throw new TimeoutException("Waited in vain");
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
				ComboBox name = (ComboBox)FindControl(dialog, c => c is ComboBox && c.Name == "fileNameComboBox");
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
