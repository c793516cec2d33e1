/*
 * Picks one of five windows by an exact, case-sensitive match on the first command-line argument
 * and runs its message loop. With no argument, or an unknown one, it prints the usage line to
 * standard error and exits.
 */
using System;
using System.Windows.Forms;

namespace SpeechStudio
{
	/// <summary>
	/// Starts the window named by the first argument.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Windows Forms and the COM speech objects need a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Form window = null;
			string name = args.Length > 0 ? args[0] : "";

			if(name.Equals("FileSearch")) window = new FileSearch();
			else if(name.Equals("Photos")) window = new Photos();
			else if(name.Equals("AnimationBox")) window = new AnimationBox();
			else if(name.Equals("EnglishToFrench")) window = new EnglishToFrench();
			else if(name.Equals("EnglishToGerman")) window = new EnglishToGerman();

			if(window == null)
			{
				Console.Error.WriteLine("Usage: SpeechStudio FileSearch|Photos|AnimationBox|EnglishToFrench|EnglishToGerman");
				return;
			}
			Application.Run(window);
		}
	}
}
