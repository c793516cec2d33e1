/*
 * A Panel that paints its own title bar (a horizontal gradient, an optional image and a line of
 * text) and, on a left click in that bar, shrinks to the bar or grows back. The PanelState setter
 * does all the switching. It saves the full height, resizes, repaints and asks the owning
 * CollapsiblePanelBar to restack. OnSizeChanged keeps the saved height current while the panel is
 * expanded, so a resize made by layout or by code is the height that expanding restores.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Salamander.Windows.Forms
{
	/// <summary>
	/// A panel with a gradient title bar. Clicking the title bar collapses the panel to the bar
	/// alone or expands it to its full height again.
	/// </summary>
	public class CollapsiblePanel : Panel
	{
		private const int TitleHeight = 24;

		private PanelState state = PanelState.Expanded;
		private int expandedHeight = 100;
		private Color startColour = Color.White;
		private Color endColour = Color.FromArgb(199, 212, 247);
		private Image image = null;
		private string titleText = "";
		private Font titleFont = new Font("Tahoma", 9F, FontStyle.Bold);
		private Color titleFontColour = Color.Navy;
		private CollapsiblePanelBar myContainer = null;

		public CollapsiblePanel()
		{
			// ResizeRedraw repaints the whole panel on every resize, because the gradient spans
			// the full Width. The other three flags make painting double-buffered, with no
			// separate background erase, so the bar does not flicker.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		#region Properties
		public PanelState PanelState
		{
			get { return state; }
			set
			{
				if(value == state) return;
				// The full height is kept while collapsed, so expanding restores it.
				if(value == PanelState.Collapsed) expandedHeight = Height;
				// The state must change before Height does. Setting Height runs OnSizeChanged, and
				// if the state were still Expanded, collapsing would overwrite expandedHeight with
				// 24.
				state = value;
				Height = (state == PanelState.Collapsed) ? TitleHeight : expandedHeight;
				Invalidate();
				if(myContainer != null) myContainer.UpdatePanelPositions();
			}
		}

		/// <summary>
		/// CollapsiblePanelBar does not assign this when the panel is added to it. Until it is set,
		/// collapsing resizes this panel, but the panels below are not moved up.
		/// </summary>
		public CollapsiblePanelBar MyContainer
		{
			get { return myContainer; }
			set { myContainer = value; }
		}

		public Color StartColour
		{
			get { return startColour; }
			set { startColour = value; Invalidate(); }
		}

		public Color EndColour
		{
			get { return endColour; }
			set { endColour = value; Invalidate(); }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; Invalidate(); }
		}

		public string TitleText
		{
			get { return titleText; }
			set { titleText = value; Invalidate(); }
		}

		public Font TitleFont
		{
			get { return titleFont; }
			set { titleFont = value; Invalidate(); }
		}

		public Color TitleFontColour
		{
			get { return titleFontColour; }
			set { titleFontColour = value; Invalidate(); }
		}
		#endregion

		protected override void OnSizeChanged(EventArgs e)
		{
			// A height set while collapsed is not remembered, so expanding returns to the last
			// height the panel had while expanded.
			if(state == PanelState.Expanded) expandedHeight = Height;
			base.OnSizeChanged(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Only a click inside the top 24 pixels toggles the panel. Clicks on child controls go
			// to those controls, not to this handler.
			if(e.Button == MouseButtons.Left && e.Y < TitleHeight)
			{
				PanelState = (state == PanelState.Expanded) ? PanelState.Collapsed : PanelState.Expanded;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle title = new Rectangle(0, 0, Width, TitleHeight);
			// LinearGradientBrush throws for an empty rectangle, so a panel with no width paints
			// nothing.
			if(title.Width <= 0) return;
			using(LinearGradientBrush brush = new LinearGradientBrush(title, startColour, endColour, LinearGradientMode.Horizontal))
			{
				e.Graphics.FillRectangle(brush, title);
			}
			int textLeft = 4;
			if(image != null)
			{
				// The image is centred vertically: a 16-pixel image is drawn at y = (24 - 16) / 2
				// = 4, and the text then starts at 4 + 16 + 2 = 22. An image taller than 24 gets a
				// negative y and is clipped.
				e.Graphics.DrawImage(image, 2, (TitleHeight - image.Height) / 2, image.Width, image.Height);
				textLeft += image.Width + 2;
			}
			using(Brush textBrush = new SolidBrush(titleFontColour))
			{
				float top = (TitleHeight - titleFont.GetHeight(e.Graphics)) / 2;
				e.Graphics.DrawString(titleText, titleFont, textBrush, textLeft, top);
			}
		}
	}
}
