// Stand-in for the group panel control (Samar.GroupPanel), which can't be had: a header for each
// TabPage and the selected page below them.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Samar.GroupPanel
{
	public class TabPage : Panel
	{
		public TabPage(string text)
		{
			Text = text;
		}

		/// <summary>Moves a control onto this page, where it shows.</summary>
		public void AddControl(Control control)
		{
			control.Parent = this;
			control.Dock = DockStyle.Fill;
			control.Visible = true;
		}
	}

	public class TabPageCollection
	{
		private GroupPanel owner;
		private ArrayList pages = new ArrayList();

		internal TabPageCollection(GroupPanel owner)
		{
			this.owner = owner;
		}

		public int Count { get { return pages.Count; } }

		public TabPage this[int index] { get { return (TabPage)pages[index]; } }

		/// <summary>The page with that text, or null.</summary>
		public TabPage this[string text]
		{
			get
			{
				foreach(TabPage page in pages) if(page.Text == text) return page;
				return null;
			}
		}

		public void Add(TabPage page)
		{
			pages.Add(page);
			owner.PagesChanged(false);
		}

		public void Remove(int index)
		{
			TabPage page = (TabPage)pages[index];
			pages.RemoveAt(index);
			page.Parent = null;
			owner.PagesChanged(index == owner.SelectedIndex);
		}

		public void Clear()
		{
			foreach(TabPage page in pages) page.Parent = null;
			pages.Clear();
			owner.PagesChanged(false);
		}
	}

	public class GroupPanel : Panel
	{
		private TabPageCollection tabPages;
		private ArrayList headers = new ArrayList();
		private int selectedIndex = 0;

		public event EventHandler SelectedIndexChanged;

		public GroupPanel()
		{
			tabPages = new TabPageCollection(this);
			TabHeight = 16;
		}

		public TabPageCollection TabPages { get { return tabPages; } }

		// Appearance, kept as the designer sets it.
		public Color ColorLeft { get; set; }
		public Color ColorRight { get; set; }
		public Image DownImage { get; set; }
		public Image UpImage { get; set; }
		public bool HotTrack { get; set; }
		public Color HotTrackColor { get; set; }
		public ImageList ImageList { get; set; }
		public int LabelMaxLenght { get; set; }
		public Color TransparentColor { get; set; }
		public int TabHeight { get; set; }

		/// <summary>Selecting a page shows it and raises SelectedIndexChanged.</summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				selectedIndex = value;
				if(value < 0 || value >= tabPages.Count) return;
				LayoutPages();
				if(SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>A page's TabIndex is its place; a removed selected page selects another.</summary>
		internal void PagesChanged(bool selectedRemoved)
		{
			for(int i = 0; i < tabPages.Count; i++) tabPages[i].TabIndex = i;
			if(tabPages.Count == 0) selectedIndex = -1;
			else if(selectedRemoved || selectedIndex >= tabPages.Count || selectedIndex < 0)
			{
				SelectedIndex = Math.Max(0, Math.Min(selectedIndex, tabPages.Count - 1));
				return;
			}
			LayoutPages();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutPages();
		}

		private void LayoutPages()
		{
			foreach(Control header in headers) header.Parent = null;
			headers.Clear();
			int top = 0;
			for(int i = 0; i < tabPages.Count; i++)
			{
				Label header = new Label();
				header.Text = tabPages[i].Text;
				header.BorderStyle = BorderStyle.FixedSingle;
				header.BackColor = (i == selectedIndex) ? Color.FromArgb(199, 212, 247) : Color.White;
				header.SetBounds(0, top, Width, TabHeight + 4);
				int index = i;
				header.Click += delegate { SelectedIndex = index; };
				header.Parent = this;
				headers.Add(header);
				top += header.Height;
			}
			for(int i = 0; i < tabPages.Count; i++)
			{
				TabPage page = tabPages[i];
				page.Visible = (i == selectedIndex);
				if(i != selectedIndex) continue;
				page.Parent = this;
				page.SetBounds(0, top, Width, Math.Max(0, Height - top));
			}
		}
	}
}
