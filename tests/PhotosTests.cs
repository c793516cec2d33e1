/*
 * Drives the Photos window, which keeps each folder as a directory under Folders beside the
 * startup path and each folder's image list in imagedata.xml. Pictures clears those folders and
 * writes two 8 by 8 pictures named cat.jpg and dog.jpg. Open waits for the welcome. CreateFolder,
 * LoadImage and Answer drive the menu actions, the file dialog and the Description dialog. xUnit
 * runs Dispose after each test, and it removes Folders again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Samar.GroupPanel;
using SpeechLib;
using Xunit;

namespace SpeechStudio.Tests
{
	/// <summary>
	/// Photos keeps its folders beside the program that runs it (here the test host), and is
	/// started from there.
	/// </summary>
	public class PhotosTests : IDisposable
	{
		private static string Start = Application.StartupPath;

		public void Dispose()
		{
			string folders = Path.Combine(Start, "Folders");
			if(Directory.Exists(folders)) Directory.Delete(folders, true);
		}

		/// <summary>Photos, once it has welcomed the user, which it does after it set up speech.</summary>
		private static Ui Open()
		{
			Ui ui = new Ui("Photos", Start);
			ui.WaitSaid("Merlin: welcome");
			return ui;
		}

		private static string Pictures()
		{
			// A throwaway instance clears Folders, so each test starts with no folders whatever an
			// earlier run left.
			new PhotosTests().Dispose();
			string pictures = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PhotoFiles");
			if(Directory.Exists(pictures)) Directory.Delete(pictures, true);
			Directory.CreateDirectory(pictures);
			foreach(string name in new[] { "cat", "dog" })
			{
				using(Bitmap picture = new Bitmap(8, 8)) picture.Save(Path.Combine(pictures, name + ".jpg"));
			}
			return pictures;
		}

		private static string[] Tabs(Ui ui)
		{
			GroupPanel panel = ui.Get<GroupPanel>("groupPanel");
			return ui.On(() => Enumerable.Range(0, panel.TabPages.Count).Select(i => panel.TabPages[i].Text).ToArray());
		}

		private static string[] Images(Ui ui)
		{
			ListBox list = ui.Get<ListBox>("listBox");
			return ui.On(() => list.Items.Cast<string>().ToArray());
		}

		private static void CreateFolder(Ui ui, string name)
		{
			ui.Begin(() => Ui.Call(ui.Form, "menuCreateFolder_Click", null, EventArgs.Empty));
			Answer(name);
			// The tab is awaited in lower case, since that is how the program names folders.
			Ui.WaitFor(() => Tabs(ui).Contains(name.ToLower()));
		}

		private static void Answer(string text)
		{
			// Folder names and image descriptions are both typed into this same Description
			// dialog.
			Form dialog = Ui.Dialog("Description");
			dialog.Invoke((MethodInvoker)delegate
			{
				Ui.Get<TextBox>(dialog, "textDescription").Text = text;
				Ui.Get<Button>(dialog, "buttonOK").PerformClick();
			});
		}

		private static void LoadImage(Ui ui, string file)
		{
			ui.Begin(() => Ui.Call(ui.Form, "menuLoadImage_Click", null, EventArgs.Empty));
			ui.AnswerFileDialog(file);
			// The list shows the file name without its extension.
			Ui.WaitFor(() => Images(ui).Contains(Path.GetFileNameWithoutExtension(file)));
		}

		/// <summary>Photos with the pictures cat and dog loaded into a new folder, animals.</summary>
		private static Ui OpenWithCatAndDog()
		{
			string pictures = Pictures();
			Ui ui = Open();
			try
			{
				CreateFolder(ui, "animals");
				LoadImage(ui, Path.Combine(pictures, "cat.jpg"));
				LoadImage(ui, Path.Combine(pictures, "dog.jpg"));
				return ui;
			}
			catch
			{
				ui.Dispose();
				throw;
			}
		}

		[Fact]
		public void FoldersAreListedCreatedSelectedAndDeleted()
		{
			Pictures();
			// A directory made before start-up appears as the only tab.
			Directory.CreateDirectory(Path.Combine(Start, "Folders/trips"));
			using(Ui ui = Open())
			{
				Assert.Equal(new[] { "trips" }, Tabs(ui));
				CreateFolder(ui, "Pets");
				// Pets is created as pets, both on disk and in the tabs.
				Assert.True(Directory.Exists("Folders/pets"));
				// The new folder becomes the selected tab, the second one after trips.
				Assert.Equal(1, ui.On(() => ui.Get<GroupPanel>("groupPanel").SelectedIndex));

				// Saying a folder's name followed by folder selects that tab.
				Microphone.Hear("trips folder");
				Ui.WaitFor(() => ui.On(() => ui.Get<GroupPanel>("groupPanel").SelectedIndex == 0));

				// The menu deletes the selected folder, trips, from the tabs and from the disk.
				ui.Call("menuDeleteFolder_Click", null, EventArgs.Empty);
				Assert.Equal(new[] { "pets" }, Tabs(ui));
				Assert.False(Directory.Exists("Folders/trips"));

				Microphone.Hear("delete pets folder");
				Ui.WaitFor(() => Tabs(ui).Length == 0);
				Assert.False(Directory.Exists("Folders/pets"));

				// Delete is called once more with no folder left.
				ui.Call("menuDeleteFolder_Click", null, EventArgs.Empty);
			}
		}

		[Fact]
		public void LoadImageKeepsTheImageInTheSelectedFolder()
		{
			string pictures = Pictures();
			using(Ui ui = Open())
			{
				ui.Call("menuLoadImage_Click", null, EventArgs.Empty);
				// With no folder yet, loading is refused with a spoken message.
				Assert.Contains("Merlin: You have to create a folder first", ui.Said);

				CreateFolder(ui, "animals");
				LoadImage(ui, Path.Combine(pictures, "cat.jpg"));
				Assert.Contains("<ImageName>cat</ImageName>", File.ReadAllText("Folders/animals/imagedata.xml"));

				ui.Begin(() => Ui.Call(ui.Form, "menuLoadImage_Click", null, EventArgs.Empty));
				// Loading cat a second time into the same folder is refused, and the list keeps a
				// single cat.
				ui.AnswerFileDialog(Path.Combine(pictures, "cat.jpg"));
				ui.WaitSaid("Merlin: This folder already has an image named cat");
				Assert.Equal(new[] { "cat" }, Images(ui));
			}
			// A new window reads the folder back from disk and lists cat again.
			using(Ui ui = Open())
			{
				Assert.Equal(new[] { "cat" }, Images(ui));
			}
		}

		[Fact]
		public void SelectingAnImageShowsItAndSpeaksItsDescription()
		{
			using(Ui ui = OpenWithCatAndDog())
			{
				ui.Call("menuDescription_Click", null, EventArgs.Empty);
				Assert.Contains("Merlin: you need to select a image first", ui.Said);

				ui.Do(() => ui.Get<ListBox>("listBox").SelectedItem = "dog");
				ui.Begin(() => Ui.Call(ui.Form, "menuDescription_Click", null, EventArgs.Empty));
				Answer("A sleepy dog");
				Ui.WaitFor(() => File.ReadAllText("Folders/animals/imagedata.xml").Contains("A sleepy dog"));

				ui.Do(() => ui.Get<ListBox>("listBox").SelectedItem = "cat");
				Image cat = ui.On(() => ui.Get<PictureBox>("pictureBox").Image);
				// Saying an image's name selects it, shows it and speaks its saved description.
				Microphone.Hear("dog");
				ui.WaitSaid("Merlin: A sleepy dog");
				Assert.Equal("dog", ui.On(() => ui.Get<ListBox>("listBox").SelectedItem));
				Assert.NotNull(ui.On(() => ui.Get<PictureBox>("pictureBox").Image));
				// The picture shown before is released, and with it its file.
				Assert.Throws<ArgumentException>(() => cat.Width);
			}
		}

		[Fact]
		public void ImagesAreDeletedByMenuAndByVoice()
		{
			using(Ui ui = OpenWithCatAndDog())
			{
				ui.Do(() => ui.Get<ListBox>("listBox").SelectedItem = "cat");
				ui.Call("menuDeleteImage_Click", null, EventArgs.Empty);
				Assert.Equal(new[] { "dog" }, Images(ui));

				// Saying delete, the name and image removes it, and imagedata.xml keeps no image
				// entry.
				Microphone.Hear("delete dog image");
				Ui.WaitFor(() => Images(ui).Length == 0);
				Assert.DoesNotContain("<ImageName>", File.ReadAllText("Folders/animals/imagedata.xml"));

				// With the list empty, delete is called once more.
				ui.Call("menuDeleteImage_Click", null, EventArgs.Empty);
			}
		}

		[Fact]
		public void VoiceCommandsAreListedAndSpokenCommandsAct()
		{
			Pictures();
			using(Ui ui = Open())
			{
				Microphone.Hear("Open Voice Commands");
				ShowVoiceCommands dialog = (ShowVoiceCommands)Ui.Dialog("ShowVoiceCommands");
				ListBox list = Ui.Get<ListBox>(dialog, "listCommands");
				Assert.Contains("Load Image", (string[])dialog.Invoke((Func<string[]>)(() => list.Items.Cast<string>().ToArray())));
				Ui.CloseDialog(dialog);
				Ui.WaitFor(() => Ui.Find("ShowVoiceCommands") == null);
				ui.Do(() => { });

				// Spoken load image takes the same refusal path as the menu when no folder exists.
				Microphone.Hear("load image");
				ui.WaitSaid("Merlin: You have to create a folder first");
				Microphone.Hear("Exit Application");
				Ui.WaitFor(() => ui.Form.IsDisposed);
			}
		}
	

		[Fact]
		public void DownloadSavesShowsAndListsTheFoundPictures()
		{
			string pictures = Pictures();
			// A local web server serves the pictures folder, and web requests that use the default
			// proxy go to it, so the search is answered from there.
			WebServer.Server server = new WebServer.Server(0, pictures);
			server.Start();
			System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:" + server.Port);
			try
			{
				using(Ui ui = Open())
				{
					CreateFolder(ui, "found");
					// cat1 and cat2 are copied in after the folder exists, so the search for cat
					// must find all three pictures.
					for(int i = 1; i <= 2; i++) File.Copy(Path.Combine(pictures, "cat.jpg"), Path.Combine(pictures, "cat" + i + ".jpg"), true);
					ui.Do(() => ui.Get<TextBox>("searchText").Text = "cat");
					ui.Call("buttonStart_Click", null, EventArgs.Empty);
					Ui.WaitFor(() => Images(ui).Length == 3);
					ui.Call("buttonStop_Click", null, EventArgs.Empty);
					Assert.Equal(new[] { "cat", "cat1", "cat2" }, Images(ui));
					// Each found picture is saved into the selected folder as well as listed.
					Assert.True(File.Exists("Folders/found/cat.jpg"));
					Assert.NotNull(ui.On(() => ui.Get<PictureBox>("pictureBox").Image));
				}
			}
			finally
			{
				// The server is stopped even if the window fails.
				server.Stop();
			}
		}
	}
}
