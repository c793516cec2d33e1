// Stand-in for the Word document control (Fenvilia.WordControl), which hosts Word, a program that
// is not on this machine: RTF shows as rich text and anything else as plain text.
using System;
using System.IO;
using System.Windows.Forms;

namespace Fenvilia.WordControl
{
	public class WordControl : UserControl
	{
		private RichTextBox document = new RichTextBox();

		public WordControl()
		{
			document.Dock = DockStyle.Fill;
			document.ReadOnly = true;
			Controls.Add(document);
		}

		public void LoadDocument(string fileName)
		{
			string content = File.ReadAllText(fileName);
			if(content.StartsWith(@"{\rtf")) document.Rtf = content;
			else document.Text = content;
		}

		/// <summary>The plain text of the loaded document.</summary>
		public string ReadDocumentToText()
		{
			if(InvokeRequired) return (string)Invoke(new Func<string>(ReadDocumentToText));
			return document.Text;
		}
	}
}
