// Stand-in for the web browser ActiveX control (AxSHDocVw.AxWebBrowser), a renderer that is not
// on this machine: it loads the document at the address, a file or an http address, and shows its
// text without tags, under the address.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : Control, ISupportInitialize
	{
		private TextBox address = new TextBox();
		private RichTextBox page = new RichTextBox();

		public AxWebBrowser()
		{
			address.Dock = DockStyle.Top;
			address.ReadOnly = true;
			page.Dock = DockStyle.Fill;
			page.ReadOnly = true;
			Controls.Add(page);
			Controls.Add(address);
		}

		public AxHost.State OcxState { get; set; }
		public ContainerControl ContainingControl { get; set; }
		public string LocationURL { get { return address.Text; } }

		/// <summary>The text of the page shown, without its tags.</summary>
		public string PageText { get { return page.Text; } }

		public void BeginInit() { }
		public void EndInit() { }

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			address.Text = URL;
			string html;
			try
			{
				if(File.Exists(URL)) html = File.ReadAllText(URL);
				else
				{
					using(WebClient client = new WebClient()) html = client.DownloadString(URL);
				}
			}
			catch(Exception e)
			{
				html = "The page cannot be displayed: " + e.Message;
			}
			page.Text = ToText(html);
		}

		public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			Navigate(Convert.ToString(URL), ref Flags, ref TargetFrameName, ref PostData, ref Headers);
		}

		private static string ToText(string html)
		{
			string text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr)[^>]*>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<[^>]*>", "");
			text = Regex.Replace(text, @"[ \t]+", " ");
			text = Regex.Replace(text, @"\s*\n\s*", "\n");
			return WebUtility.HtmlDecode(text).Trim();
		}
	}
}
