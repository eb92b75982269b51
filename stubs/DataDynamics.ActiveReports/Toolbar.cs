/*
 * Stand-in for the vendor's ActiveReports viewer toolbar: tools with an id, caption, tool tip and
 * visibility, shown as ToolStrip items of the viewer; clicking one raises the viewer's ToolClick.
 * Only the members the program calls, plus the viewer's own page and zoom boxes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DataDynamics.ActiveReports.Toolbar
{
	/// <summary>
	/// Keeps tools in a CollectionBase whose insert and remove hooks mirror each tool's
	/// ToolStripItem into the strip at the same index. Each inserted item's Click calls the
	/// viewer's handler, with the strip's parent as sender. A caption reaches the item's Text only
	/// when the item is a ToolStripButton, and Button chooses text, image or both from its style
	/// and whether it has an image index of 0 or more.
	/// </summary>
	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	public class ToolClickEventArgs : EventArgs
	{
		private readonly Tool tool;

		public ToolClickEventArgs(Tool a_tool)
		{
			tool = a_tool;
		}

		public Tool Tool
		{
			get { return tool; }
		}
	}

	public enum ButtonStyle { Icon, Text, TextAndIcon, ToolButton }

	public class Toolbar
	{
		private readonly ToolStrip strip;
		private readonly ImageList images = new ImageList();
		private readonly ToolsCollection tools;

		internal Toolbar(ToolStrip a_strip, ToolClickEventHandler a_click)
		{
			strip = a_strip;
			strip.ImageList = images;
			tools = new ToolsCollection(strip, a_click);
		}

		public Font Font
		{
			get { return strip.Font; }
			set { strip.Font = value; }
		}

		public ImageList Images
		{
			get { return images; }
		}

		public ToolsCollection Tools
		{
			get { return tools; }
		}
	}

	public class ToolsCollection : CollectionBase
	{
		private readonly ToolStrip strip;
		private readonly ToolClickEventHandler click;

		internal ToolsCollection(ToolStrip a_strip, ToolClickEventHandler a_click)
		{
			strip = a_strip;
			click = a_click;
		}

		public int Add(Tool a_tool)
		{
			return List.Add(a_tool);
		}

		public int IndexOf(Tool a_tool)
		{
			return List.IndexOf(a_tool);
		}

		public Tool this[int a_index]
		{
			get { return (Tool)List[a_index]; }
		}

		protected override void OnInsertComplete(int a_index, object a_value)
		{
			Tool l_tool = (Tool)a_value;
			strip.Items.Insert(a_index, l_tool.item);
			l_tool.item.Click += delegate { click(strip.Parent, new ToolClickEventArgs(l_tool)); };
		}

		protected override void OnRemoveComplete(int a_index, object a_value)
		{
			strip.Items.Remove(((Tool)a_value).item);
		}
	}

	public class Tool
	{
		internal readonly ToolStripItem item;
		private long id;
		private string caption = "";
		private bool visible = true;

		public Tool() : this(new ToolStripButton())
		{
		}

		internal Tool(ToolStripItem a_item)
		{
			item = a_item;
		}

		public long Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; showCaption(); }
		}

		public string ToolTip
		{
			get { return item.ToolTipText; }
			set { item.ToolTipText = value; }
		}

		// Kept apart from the item's own Visible, which is false while the toolbar is not on screen.
		public bool Visible
		{
			get { return visible; }
			set { visible = value; item.Visible = value; }
		}

		internal virtual void showCaption()
		{
			if (item is ToolStripButton)
				item.Text = caption;
		}
	}

	public class Button : Tool
	{
		private ButtonStyle buttonStyle = ButtonStyle.Text;

		public int ImageIndex
		{
			get { return item.ImageIndex; }
			set { item.ImageIndex = value; showCaption(); }
		}

		public ButtonStyle ButtonStyle
		{
			get { return buttonStyle; }
			set { buttonStyle = value; showCaption(); }
		}

		internal override void showCaption()
		{
			base.showCaption();
			bool l_image = item.ImageIndex >= 0 && buttonStyle != ButtonStyle.Text;
			item.DisplayStyle = !l_image ? ToolStripItemDisplayStyle.Text
				: buttonStyle == ButtonStyle.Icon ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
		}
	}
}
