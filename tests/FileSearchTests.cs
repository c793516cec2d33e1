/*
 * Exercises the FileSearch window end to end through Ui, which sets controls with Do, calls
 * handlers by name with Call, reads values with On and waits with WaitFor and WaitSaid. Files.Make
 * writes a fresh folder of eight sample files for a test, and spoken input arrives through
 * Microphone.Hear. Tests that rewrite Recording.xml put its earlier text back in a finally block.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Salamander.Windows.Forms;
using SpeechLib;
using Xunit;

namespace SpeechStudio.Tests
{
	public class FileSearchTests
	{
		/// <summary>
		/// Returns the listed names without folders and sorted, so files found in different
		/// subfolders compare in a fixed order.
		/// </summary>
		private static string[] Listed(Ui ui)
		{
			ListView list = ui.Get<ListView>("listView1");
			return ui.On(() => list.Items.Cast<ListViewItem>().Select(item => Path.GetFileName(item.Text)).OrderBy(name => name).ToArray());
		}

		private static void Search(Ui ui, string patterns)
		{
			StatusBarPanel status = ui.Get<StatusBarPanel>("statusBarPanel1");
			// The status is blanked first, so the wait below cannot pass on the text left by an
			// earlier search.
			ui.Do(() => { ui.Get<TextBox>("FileNameTextBox").Text = patterns; status.Text = ""; });
			ui.Call("SearchNowButton_Click", null, EventArgs.Empty);
			Ui.WaitFor(() => ui.On(() => status.Text == "Search completed"));
		}

		[Fact]
		public void SearchListsTheMatchesOfEachPatternUnderTheSearchRoot()
		{
			Files.Make("SearchRoot");
			using(Ui ui = new Ui("FileSearch"))
			{
				// Of the eight files only notes.txt and sub/letter.rtf match, which shows that
				// both patterns are used and that the search descends into sub.
				Search(ui, "*.txt, *.rtf");
				Assert.Equal(new[] { "letter.rtf", "notes.txt" }, Listed(ui));
				Assert.Equal("(2)", ui.On(() => ui.Get<Label>("fileCount").Text));

				// An empty pattern list matches every file rather than none.
				Search(ui, "");
				Assert.Equal(8, Listed(ui).Length);
				Assert.Equal("(8)", ui.On(() => ui.Get<Label>("fileCount").Text));

				Search(ui, "*.zzz");
				Assert.Empty(Listed(ui));
				Assert.Equal("", ui.On(() => ui.Get<Label>("fileCount").Text));
			}
		}

		[Fact]
		public void OpensEachKindOfFileInItsView()
		{
			string folder = Files.Make("OpenFiles");
			using(Ui ui = new Ui("FileSearch"))
			{
				// Each file is opened directly without a search, and each extension must land in
				// its own control: bitmap, RTF, HTML and plain text.
				ui.Call("openSelectedFile", Path.Combine(folder, "picture.bmp"));
				Assert.True(ui.On(() => ui.Get<PictureBox>("pictureBox").Visible && ui.Get<PictureBox>("pictureBox").Image != null));

				ui.Call("openSelectedFile", Path.Combine(folder, "sub/letter.rtf"));
				Assert.Contains("Rich text here", ui.On(() => ui.Get<Fenvilia.WordControl.WordControl>("wordControl").ReadDocumentToText()));

				ui.Call("openSelectedFile", Path.Combine(folder, "page.html"));
				Assert.Equal("Page title\nSome bold words", ui.On(() => ui.Get<AxSHDocVw.AxWebBrowser>("axWebBrowser").PageText));

				ui.Call("openSelectedFile", Path.Combine(folder, "notes.txt"));
				Assert.StartsWith("First line to read", ui.On(() => ui.Get<RichTextBox>("FileContentsRichTextBox").Text));
			}
		}

		[Fact]
		public void PlaysAClipAndRewindsAtItsEnd()
		{
			string folder = Files.Make("MediaFiles");
			using(Ui ui = new Ui("FileSearch"))
			{
				StatusBarPanel state = ui.Get<StatusBarPanel>("statusBarPanel1");
				StatusBarPanel length = ui.Get<StatusBarPanel>("statusBarPanel2");
				ToolBar toolBar = ui.Get<ToolBar>("toolBar1");
				// The clipboard text set here is checked at the end, so opening media must leave
				// the clipboard alone.
				ui.Do(() => Clipboard.SetText("Copied words"));

				ui.Call("openSelectedFile", Path.Combine(folder, "clip.avi"));
				Assert.Equal("Running", ui.On(() => state.Text));
				// clip.avi has 20 frames of 100000 microseconds each, 2000000 microseconds in all,
				// shown as 00:00:02.
				Assert.Equal("00:00:02", ui.On(() => length.Text));
				Assert.NotEmpty(ui.On(() => ui.Get<PictureBox>("directPanel").Controls.Cast<Control>()));

				// Button 1 pauses and button 2 stops. The paused text keeps a trailing space.
				ui.Call("toolBar1_ButtonClick", toolBar, new ToolBarButtonClickEventArgs(toolBar.Buttons[1]));
				Assert.Equal("Paused ", ui.On(() => state.Text));
				ui.Call("toolBar1_ButtonClick", toolBar, new ToolBarButtonClickEventArgs(toolBar.Buttons[2]));
				Assert.Equal("Stopped", ui.On(() => state.Text));

				ui.Call("openSelectedFile", Path.Combine(folder, "sound.wav"));
				// sound.wav holds 8000 bytes at 8000 bytes a second, which is one second.
				Assert.Equal("00:00:01", ui.On(() => length.Text));
				Assert.Equal("Running", ui.On(() => state.Text));
				// The wav is left to play out. At its end the state turns Stopped, the position
				// reads 00:00:00 and toolBarButton1 is enabled again.
				Ui.WaitFor(() => ui.On(() => state.Text == "Stopped"), 5);
				Assert.Equal("00:00:00", ui.On(() => ui.Get<StatusBarPanel>("statusBarPanel3").Text));
				Assert.True(ui.On(() => ui.Get<ToolBarButton>("toolBarButton1").Enabled));

				ui.Call("openSelectedFile", Path.Combine(folder, "clip.mpg"));
				// The stream's last pack has clock 3 * 90000 on a 90 kHz clock, which is three
				// seconds.
				Assert.Equal("00:00:03", ui.On(() => length.Text));
				Assert.Equal("Running", ui.On(() => state.Text));
				ui.Call("openSelectedFile", Path.Combine(folder, "clip.mov"));
				// The movie header's duration of 2400 over a time scale of 600 gives four seconds.
				Assert.Equal("00:00:04", ui.On(() => length.Text));
				Assert.NotEmpty(ui.On(() => ui.Get<PictureBox>("directPanel").Controls.Cast<Control>()));
				Assert.Equal("Copied words", ui.On(() => Clipboard.GetText()));
			}
		}

		[Fact]
		public void ReadsTheSelectedTextFileAloudUntilStopped()
		{
			string folder = Files.Make("ReadFiles");
			// The 200-character line keeps the reading busy long enough for it to be stopped
			// before the last line.
			File.WriteAllText(Path.Combine(folder, "long.txt"), "One\n" + new string('x', 200) + "\nNever said\n");
			File.WriteAllText(Path.Combine(folder, "long.html"), "<p>" + new string('y', 200) + "</p>\n<p>Not said</p>\n");
			using(Ui ui = new Ui("FileSearch"))
			{
				ListView list = ui.Get<ListView>("listView1");
				ui.Do(() => { ui.Form.Invoke((Action<string>)(text => Ui.Call(ui.Form, "AddListBoxItem", text)), Path.Combine(folder, "notes.txt")); list.Items[0].Selected = true; });
				ui.Call("linkRead_Click", null, null);
				ui.WaitSaid("Merlin: Second line to read");
				// linkRead turns enabled again once reading ends. Waiting for it makes the next
				// read start after the text file was read to its end.
				Ui.WaitFor(() => ui.On(() => ui.Get<LinkLabel>("linkRead").Enabled));

				// Stop Reading stops the page that is read after a text file was read to its end.
				ui.Do(() => { Ui.Call(ui.Form, "AddListBoxItem", Path.Combine(folder, "long.html")); list.Items[1].Selected = true; });
				ui.Call("linkRead_Click", null, null);
				ui.WaitSaid("Merlin: yyy");
				ui.Call("linkStopRead_Click", null, null);
				// A fixed pause gives any unstopped reading time to reach the last paragraph, so
				// its absence from Said shows that the stop held.
				System.Threading.Thread.Sleep(9000);
				Assert.DoesNotContain("Not said", ui.Said);

				ui.Do(() => { Ui.Call(ui.Form, "AddListBoxItem", Path.Combine(folder, "long.txt")); list.Items[2].Selected = true; });
				ui.Call("linkRead_Click", null, null);
				ui.WaitSaid("Merlin: xxx");
				ui.Call("linkStopRead_Click", null, null);
				System.Threading.Thread.Sleep(9000);
				Assert.DoesNotContain("Never said", ui.Said);
			}
		}

		[Fact]
		public void ReadsTheClipboardWithNothingSelected()
		{
			using(Ui ui = new Ui("FileSearch"))
			{
				ui.Do(() => Clipboard.SetText("Copied words"));
				// With no list item selected, Read File speaks the clipboard text.
				ui.Call("linkRead_Click", null, null);
				ui.WaitSaid("Merlin: Copied words");
			}
		}

		[Fact]
		public void BrowseShowsThePageAtTheAddress()
		{
			string folder = Files.Make("BrowseFiles");
			using(Ui ui = new Ui("FileSearch"))
			{
				ui.Do(() => ui.Get<TextBox>("urlTexBox").Text = Path.Combine(folder, "page.html"));
				ui.Call("buttonBrowse_Click", null, EventArgs.Empty);
				AxSHDocVw.AxWebBrowser browser = ui.Get<AxSHDocVw.AxWebBrowser>("axWebBrowser");
				Assert.Equal("Page title\nSome bold words", ui.On(() => browser.PageText));
				Assert.True(ui.On(() => browser.Visible));
				Assert.False(ui.On(() => ui.Get<PictureBox>("directPanel").Visible));
			}
		}

		[Fact]
		public void ARecordedCommandIsSavedAndActsWhenSaid()
		{
			string folder = Files.Make("RecordFiles");
			// Recording.xml must already exist here. Its text is kept so that the finally block
			// can restore it.
			string recorded = File.ReadAllText("Recording.xml");
			// Commands are recorded for the first time: there is no Recording.xml yet.
			File.Delete("Recording.xml");
			try
			{
				using(Ui ui = new Ui("FileSearch"))
				{
					ui.Do(() => ui.Get<RichTextBox>("showSpeechText").Text = "Show My Notes");
					ui.Begin(() => Ui.Call(ui.Form, "linkRecord_Click", null, null));
					RecordedMessages dialog = (RecordedMessages)Ui.Dialog("RecordedMessages");
					dialog.Invoke((MethodInvoker)delegate
					{
						foreach(string[] command in new[] { new[] { "Show My Notes", Path.Combine(folder, "notes.txt") }, new[] { "Find Texts", "*.txt" } })
						{
							Ui.Get<TextBox>(dialog, "textName").Text = command[0];
							Ui.Get<TextBox>(dialog, "textFileName").Text = command[1];
							Ui.Get<Button>(dialog, "buttonAdd").PerformClick();
						}
						Ui.Get<Button>(dialog, "buttonSave").PerformClick();
					});
					Ui.WaitFor(() => ui.On(() => ui.Get<LinkLabel>("linkRecord").Enabled));
					RecordDataset saved = new RecordDataset();
					saved.ReadXml("Recording.xml");
					Assert.Equal(new[] { "Show My Notes", "Find Texts" }, saved.Tables["Recording"].Rows.Cast<DataRow>().Select(row => row["Name"]));

					// Lower-case speech still triggers the command recorded as Show My Notes,
					// which opens notes.txt.
					Microphone.Hear("show my notes");
					Ui.WaitFor(() => ui.On(() => ui.Get<RichTextBox>("FileContentsRichTextBox").Text.StartsWith("First line")));
				}
			}
			finally
			{
				File.WriteAllText("Recording.xml", recorded);
			}
		}

		[Fact]
		public void BuiltInPhrasesActInRecognitionAndInHypothesisMode()
		{
			using(Ui ui = new Ui("FileSearch"))
			{
				// The phrase with two spaces still opens the dialog, which the test then waits for
				// and closes.
				Microphone.Hear("Open  voice commands");
				Form dialog = Ui.Dialog("ShowVoiceCommands");
				Ui.CloseDialog(dialog);
				Ui.WaitFor(() => ui.On(() => Ui.Find("ShowVoiceCommands") == null));

				Microphone.Hear("Open the pod bay doors");
				ui.Do(() => ui.Get<RadioButton>("radioButtonHypothesis").Checked = true);
				Microphone.Hear("Exit Application");
				Ui.WaitFor(() => ui.Form.IsDisposed || !ui.On(() => ui.Form.Visible));
			}
		}

		[Fact]
		public void OpenVoiceCommandsListsThePhrases()
		{
			using(Ui ui = new Ui("FileSearch"))
			{
				ui.Begin(() => Ui.Call(ui.Form, "linkViewCommands_LinkClicked", null, null));
				ShowVoiceCommands dialog = (ShowVoiceCommands)Ui.Dialog("ShowVoiceCommands");
				ListBox list = Ui.Get<ListBox>(dialog, "listCommands");
				// The dialog's list is read through its own Invoke, since Windows Forms controls
				// must be used on the thread that created them.
				Assert.Contains("Read File", (string[])dialog.Invoke((Func<string[]>)(() => list.Items.Cast<string>().ToArray())));
				Ui.CloseDialog(dialog);
			}
		}

		[Fact]
		public void TextToWaveSaysItIsNotInTheTrialVersion()
		{
			using(Ui ui = new Ui("FileSearch"))
			{
				ui.Call("linkToWave_Click", null, null);
				Assert.Contains("Merlin: Text To Wave Feature Is Not Available In Trial Version", ui.Said);
			}
		}

		[Fact]
		public void ShutdownClosesTheWindow()
		{
			using(Ui ui = new Ui("FileSearch"))
			{
				ui.Call("linkShutdown_Click", null, null);
				Ui.WaitFor(() => ui.Form.IsDisposed);
			}
		}
	

		[Fact]
		public void ARecordedWebsiteIsBrowsedBeforeItsFileNameIsTakenAsAPattern()
		{
			string folder = Files.Make("SearchRoot");
			string recorded = File.ReadAllText("Recording.xml");
			RecordDataset records = new RecordDataset();
			// The third column marks Look Up as a website, so its file name goes to the browser as
			// an address.
			records.Tables["Recording"].Rows.Add("Look Up", "*.html", "website");
			records.Tables["Recording"].Rows.Add("Find Pages", "*.html", "");
			records.WriteXml("Recording.xml");
			try
			{
				using(Ui ui = new Ui("FileSearch"))
				{
					AxSHDocVw.AxWebBrowser browser = ui.Get<AxSHDocVw.AxWebBrowser>("axWebBrowser");
					Microphone.Hear("look up");
					Ui.WaitFor(() => ui.On(() => browser.LocationURL == "*.html"));
					// Browsing to the pattern must not also run it as a search.
					Assert.Empty(Listed(ui));

					Microphone.Hear("find pages");
					// Find Pages has an empty third column, so *.html is searched and finds
					// page.html, the only HTML file that Files.Make writes.
					Ui.WaitFor(() => Listed(ui).Length == 1);
					Assert.Equal("page.html", Listed(ui)[0]);
				}
			}
			finally
			{
				File.WriteAllText("Recording.xml", recorded);
			}
		}

		[Fact]
		public void PatternsAreSplitOnCommasAndTrimmed()
		{
			string folder = Files.Make("SplitFiles");
			using(Ui ui = new Ui("FileSearch"))
			{
				// GetFiles splits on commas and trims each piece. The empty piece after the final
				// comma must add nothing, or more than these two files would be listed.
				ui.Do(() => ((FileSearch)ui.Form).GetFiles(folder, " *.html ,*.wav,"));
				Assert.Equal(new[] { "page.html", "sound.wav" }, Listed(ui));
			}
		}

		[Fact]
		public void ToTextTurnsBreaksAndCellsIntoWhiteSpaceAndDropsOtherTags()
		{
			using(FileSearch form = new FileSearch())
			{
				// br and the closing p each give a line break.
				Assert.Equal("Hi\nthere\n", form.ToText("<p>Hi<br>there</p>"));
				// Entities are decoded and nbsp becomes a plain space, so &lt;b&gt; comes out as
				// text, not as a tag.
				Assert.Equal("Fish & Chips <b>\"\n", form.ToText("<p>Fish &amp; Chips&nbsp;&lt;b&gt;&quot;</p>"));
				// Cells and the row end turn into white space: a tab between the cells, and a
				// space and a line break at the row's end.
				Assert.Equal("a\tb \n", form.ToText("<td>a</td><td>b</td></tr>"));
				Assert.Equal("x  y", form.ToText("<span class=\"c\">x</span>  <i>y</i>"));
			}
		}
	}
}
