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
				Assert.Equal(new[] { 8, 24, 40 }, ui.On(() => new[] { reading.Top, reading.Height, search.Top }));
				Assert.Equal(ui.On(() => search.Bottom + 8), ui.On(() => list.Top));

				// A click on the title bar expands the panel, and the panel below moves down.
				ui.Do(() => Ui.Call(reading, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 20, 10, 0)));
				Assert.Equal(new[] { 176, 192 }, ui.On(() => new[] { reading.Height, search.Top }));
				ui.Do(() => search.PanelState = PanelState.Collapsed);
				Assert.Equal(24, ui.On(() => search.Height));
				ui.Do(() => search.PanelState = PanelState.Expanded);
				Assert.Equal(168, ui.On(() => search.Height));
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
			Assert.Equal(new[] { 4, 36, 300, 192 }, new[] { upper.Top, lower.Top, other.Top, upper.Width });

			bar.Controls.Remove(upper);
			Assert.Equal(4, lower.Top);
		}

		[Fact]
		public void TheCollectionRejectsAnIndexOutOfRange()
		{
			CollapsiblePanelCollection panels = new CollapsiblePanelCollection();
			panels.Add(new CollapsiblePanel());
			Assert.Throws<IndexOutOfRangeException>(() => panels.Item(1));
			Assert.Throws<IndexOutOfRangeException>(() => panels.Remove(-1));
			panels.Remove(0);
			Assert.Equal(0, panels.Count);
		}
	}
}
