/*
 * Drives the AnimationBox window through Ui. Picking or saying an animation name plays it on the
 * current character. Loading a character file replaces the listed names, so names from the old
 * list stop working.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SpeechStudio.Tests
{
	public class AnimationBoxTests
	{
		[Fact]
		public void ListsTheAnimationsAndPlaysThePickedOne()
		{
			using(Ui ui = new Ui("AnimationBox"))
			{
				ListBox list = ui.Get<ListBox>("listBox1");
				Assert.Contains("Wave", ui.On(() => System.Linq.Enumerable.Cast<object>(list.Items)));
				ui.Call("buttonPlay_Click", null, EventArgs.Empty);
				// Play with nothing selected must say nothing that plays.
				Assert.DoesNotContain("plays", ui.Said);

				ui.Do(() => list.SelectedIndex = list.FindString("Wave"));
				ui.WaitSaid("Merlin plays Wave");
				ui.Call("buttonStop_Click", null, EventArgs.Empty);
				Assert.EndsWith("Merlin stops", ui.Said.Trim());
			}
		}
	

		[Fact]
		public void LoadListsAndShowsAnotherCharacter()
		{
			string robot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "robot.acs");
			// The character file here is plain text with one animation name a line, so loading it
			// lists exactly Jump and Spin.
			File.WriteAllText(robot, "Jump\nSpin\n");
			using(Ui ui = new Ui("AnimationBox"))
			{
				ui.Begin(() => Ui.Call(ui.Form, "buttonLoad_Click", null, EventArgs.Empty));
				ui.AnswerFileDialog(robot);
				ListBox list = ui.Get<ListBox>("listBox1");
				Ui.WaitFor(() => ui.On(() => list.Items.Count == 2));
				Assert.Equal(new[] { "Jump", "Spin" }, ui.On(() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<string>(list.Items))));
				Assert.NotNull(Ui.Find("Robot"));
			}
		}

		[Fact]
		public void ASpokenAnimationNamePlaysItAndALostNameDoesNot()
		{
			string robot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "robot.acs");
			File.WriteAllText(robot, "Jump\nSpin\n");
			using(Ui ui = new Ui("AnimationBox"))
			{
				SpeechLib.Microphone.Hear("wave");
				ui.WaitSaid("Merlin plays Wave");
				SpeechLib.Microphone.Hear("stop");
				ui.WaitSaid("Merlin stops\n");
				SpeechLib.Microphone.Hear("wave");
				// After a stop, saying wave plays it again, giving the second of the counted
				// plays.
				Ui.WaitFor(() => System.Text.RegularExpressions.Regex.Matches(ui.Said, "plays Wave").Count == 2);
				// The same name said again plays it again.
				SpeechLib.Microphone.Hear("wave");
				Ui.WaitFor(() => System.Text.RegularExpressions.Regex.Matches(ui.Said, "plays Wave").Count == 3);

				ui.Begin(() => Ui.Call(ui.Form, "buttonLoad_Click", null, EventArgs.Empty));
				ui.AnswerFileDialog(robot);
				Ui.WaitFor(() => ui.On(() => ui.Get<ListBox>("listBox1").Items.Count == 2));
				// Wave is not in Robot's list, so this phrase must not add a fourth play. The
				// count is checked once Spin, heard after it, has played.
				SpeechLib.Microphone.Hear("Wave");
				SpeechLib.Microphone.Hear("Spin");
				ui.WaitSaid("Robot plays Spin");
				Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(ui.Said, "plays Wave").Count);
			}
		}
	}
}
