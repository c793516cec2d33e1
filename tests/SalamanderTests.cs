/*
 * Checks the collapsible panels: how they stack in the FileSearch window's bar, the layout rules
 * of a bare CollapsiblePanelBar, and the bounds checks of CollapsiblePanelCollection.
 */
using System;
using System.Windows.Forms;
using Salamander.Windows.Forms;
using Xunit;

namespace SpeechStudio.Tests
{
	public class SalamanderTests
	{
		[Fact]
		public void AStateChangeRestacksTheBarsPanels()
		{
			using(Ui ui = new Ui("FileSearch"))
			{
				CollapsiblePanel reading = ui.Get<CollapsiblePanel>("collapsiblePanel1");
				CollapsiblePanel search = ui.Get<CollapsiblePanel>("collapsiblePanel2");
				ListView list = ui.Get<ListView>("listView1");
				// Collapsed, the reading panel is 24 high at top 8, so the search panel starts at
				// 8 + 24 + 8 = 40 and the list sits 8 below it.
				Assert.Equal(new[] { 8, 24, 40 }, ui.On(() => new[] { reading.Top, reading.Height, search.Top }));
				Assert.Equal(ui.On(() => search.Bottom + 8), ui.On(() => list.Top));

				// A click on the title bar expands the panel, and the panel below moves down. Mono's
				// X11 driver replays an earlier size for a moment after a change, so each size is
				// read once it has settled.
				ui.Do(() => Ui.Call(reading, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 20, 10, 0)));
				// Expanded to 176, the reading panel pushes the search panel down to 8 + 176 + 8 =
				// 192.
				Ui.WaitFor(() => ui.On(() => reading.Height == 176 && search.Top == 192), 5);
				ui.Do(() => search.PanelState = PanelState.Collapsed);
				Ui.WaitFor(() => ui.On(() => search.Height == 24), 5);
				ui.Do(() => search.PanelState = PanelState.Expanded);
				Ui.WaitFor(() => ui.On(() => search.Height == 168), 5);
			}
		}

		[Fact]
		public void TheBarStacksOnlyItsPanelsInTheOrderShownAndDropsRemovedOnes()
		{
			CollapsiblePanelBar bar = new CollapsiblePanelBar();
			bar.Size = new System.Drawing.Size(200, 400);
			bar.Border = 4;
			bar.Spacing = 2;
			CollapsiblePanel lower = new CollapsiblePanel { Height = 50 };
			CollapsiblePanel upper = new CollapsiblePanel { Height = 30 };
			Button other = new Button { Top = 300 };
			bar.Controls.Add(other);
			bar.Controls.Add(lower);
			bar.Controls.Add(upper);
			// With border 4 and spacing 2, upper, the last panel added, sits on top at 4, and
			// lower follows at 4 + 30 + 2 = 36. upper is 200 - 2 * 4 = 192 wide, and the button
			// stays where it was.
			Assert.Equal(new[] { 4, 36, 300, 192 }, new[] { upper.Top, lower.Top, other.Top, upper.Width });

			bar.Controls.Remove(upper);
			// Once upper is removed, lower moves up to the border.
			Assert.Equal(4, lower.Top);
		}

		[Fact]
		public void TheCollectionRejectsAnIndexOutOfRange()
		{
			CollapsiblePanelCollection panels = new CollapsiblePanelCollection();
			panels.Add(new CollapsiblePanel());
			// With one panel, index 1 is out of range for Item and -1 is out of range for Remove.
			Assert.Throws<IndexOutOfRangeException>(() => panels.Item(1));
			Assert.Throws<IndexOutOfRangeException>(() => panels.Remove(-1));
			panels.Remove(0);
			Assert.Equal(0, panels.Count);
		}
	}
}
