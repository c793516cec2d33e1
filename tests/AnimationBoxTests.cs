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
				Assert.DoesNotContain("plays", ui.Said);

				ui.Do(() => list.SelectedIndex = list.FindString("Wave"));
				ui.WaitSaid("Merlin plays Wave");
				ui.Call("buttonStop_Click", null, EventArgs.Empty);
				Assert.EndsWith("Merlin stops", ui.Said.Trim());
			}
		}
	}
}
