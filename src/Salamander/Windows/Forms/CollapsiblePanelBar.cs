using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Salamander.Windows.Forms
{
	/// <summary>
	/// Stacks its CollapsiblePanels from the top, Border from its edges and Spacing apart.
	/// Other controls in the bar stay where they are put.
	/// </summary>
	public class CollapsiblePanelBar : Panel, ISupportInitialize
	{
		private int border = 8;
		private int spacing = 8;
		private bool initializing = false;
		private CollapsiblePanelCollection panels = new CollapsiblePanelCollection();

		public int Border
		{
			get { return border; }
			set { border = value; UpdatePanelPositions(); }
		}

		public int Spacing
		{
			get { return spacing; }
			set { spacing = value; UpdatePanelPositions(); }
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			UpdatePanelPositions();
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			CollapsiblePanel panel = e.Control as CollapsiblePanel;
			// A control added later sits behind the earlier ones, as the designer writes them
			// in reverse, so it goes to the top of the stack.
			if(panel != null) panels.Insert(0, panel);
			UpdatePanelPositions();
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			CollapsiblePanel panel = e.Control as CollapsiblePanel;
			if(panel != null && panels.IndexOf(panel) != -1) panels.Remove(panels.IndexOf(panel));
			UpdatePanelPositions();
		}

		/// <summary>
		/// Lays the panels out again, one under the other.
		/// </summary>
		public void UpdatePanelPositions()
		{
			if(initializing) return;
			int top = border;
			for(int i = 0; i < panels.Count; i++)
			{
				CollapsiblePanel panel = panels.Item(i);
				panel.SetBounds(border, top, Width - 2 * border, panel.Height);
				top += panel.Height + spacing;
			}
		}
	}
}
