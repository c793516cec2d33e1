/*
 * Tests the English-to-French and English-to-German translator windows: typed and dictated English
 * is translated, shown and spoken, a missing connection makes a character say goodbye, and
 * shutdown or a spoken exit closes the window. xUnit builds a new instance for each test, so every
 * test starts its own server and sets it as the default web proxy, and Dispose stops it. Windows
 * open through Ui, which runs Program.Main on its own thread, and test code reads controls there
 * through On and Do.
 */
using System;
using System.Net;
using System.Windows.Forms;
using SpeechLib;
using Xunit;

namespace SpeechStudio.Tests
{
	/// <summary>The translators reach the web stand-in as their proxy.</summary>
	public class TranslatorTests : IDisposable
	{
		private WebServer.Server server = new WebServer.Server(0, "PhotoFiles");

		public TranslatorTests()
		{
			server.Start();
			// Port is read only after Start, and every WebRequest without its own proxy goes
			// through this address.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
		}

		public void Dispose()
		{
			server.Stop();
		}

		[Fact]
		public void TypedEnglishIsTranslatedShownAndSpoken()
		{
			using(Ui ui = new Ui("EnglishToFrench"))
			{
				ui.Do(() => ui.Get<RichTextBox>("richTextBoxEnglish").Text = "Very good morning today");
				ui.Call("buttonSpeak_Click", null, EventArgs.Empty);
				Assert.Equal("très bon matin aujourd'hui", ui.On(() => ui.Get<RichTextBox>("richTextBoxFrench").Text));
				// Said collects console output, so a spoken line shows up as the character name, a
				// colon and the text.
				Assert.Contains("Merlin: très bon matin aujourd'hui", ui.Said);
			}
			using(Ui ui = new Ui("EnglishToGerman"))
			{
				ui.Do(() => ui.Get<RichTextBox>("richTextBoxEnglish").Text = "thank you");
				ui.Call("buttonSpeak_Click", null, EventArgs.Empty);
				Assert.Equal("danke Sie", ui.On(() => ui.Get<RichTextBox>("richTextBoxGerman").Text));
				Assert.Contains("Merlin: danke Sie", ui.Said);
			}
		}

		[Fact]
		public void DictatedEnglishIsTranslatedAndExitTranslatorCloses()
		{
			using(Ui ui = new Ui("EnglishToGerman"))
			{
				Microphone.Hear("hello world");
				ui.WaitSaid("Merlin: hallo Welt");
				Assert.Equal("hello world", ui.On(() => ui.Get<RichTextBox>("richTextBoxEnglish").Text));
				Assert.Equal("hallo Welt", ui.On(() => ui.Get<RichTextBox>("richTextBoxGerman").Text));

				Microphone.Hear("exit translator");
				Ui.WaitFor(() => ui.Form.IsDisposed);
			}
		}

		[Fact]
		public void WithoutAConnectionTheEnglishCharacterSaysSoAndTheWindowCloses()
		{
			// The server stops before the window opens, so the translator's request through the
			// proxy fails.
			server.Stop();
			using(Ui ui = new Ui("EnglishToFrench"))
			{
				Microphone.Hear("hello");
				ui.WaitSaid("Peedy: You need to have a internet connection to access this feature, Good bye");
				Ui.WaitFor(() => ui.Form.IsDisposed);
			}
		}

		[Fact]
		public void ShutdownClosesTheWindow()
		{
			using(Ui ui = new Ui("EnglishToGerman"))
			{
				ui.Call("shutdown_LinkClicked", null, null);
				Ui.WaitFor(() => ui.Form.IsDisposed);
			}
		}
	}
}
