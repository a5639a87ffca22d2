// ListViewEx: a small working replacement for the outside in-place-editing list control that the
// program uses (ListViewEx.ListViewEx), with only the members the program calls: a ListView that
// raises SubItemClicked for the cell under the mouse (on click, or on double-click with
// DoubleClickActivation) and edits a cell with StartEditing.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ListViewEx
{
	public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);

	public class SubItemEventArgs : EventArgs
	{
		ListViewItem item;
		int subItem;

		public SubItemEventArgs(ListViewItem item, int subItem)
		{
			this.item = item;
			this.subItem = subItem;
		}

		public ListViewItem Item { get { return item; } }
		public int SubItem { get { return subItem; } }
	}

	public class ListViewEx : ListView
	{
		bool doubleClickActivation;
		Control editor;
		ListViewItem editItem;
		int editSubItem;

		public event SubItemEventHandler SubItemClicked;

		public bool DoubleClickActivation
		{
			get { return doubleClickActivation; }
			set { doubleClickActivation = value; }
		}

		// Left edges of the columns in display order, in client coordinates.
		int ColumnLeft(int column)
		{
			int x = 0;
			foreach (ColumnHeader h in Columns)
				if (h.DisplayIndex < Columns[column].DisplayIndex) x += h.Width;
			return x;
		}

		void RaiseForCellAt(Point p)
		{
			ListViewItem item = GetItemAt(p.X, p.Y);
			if (item == null || SubItemClicked == null) return;
			for (int i = 0; i < Columns.Count; i++)
			{
				int left = ColumnLeft(i);
				if (p.X >= left && p.X < left + Columns[i].Width)
				{
					SubItemClicked(this, new SubItemEventArgs(item, i));
					return;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!doubleClickActivation && e.Button == MouseButtons.Left) RaiseForCellAt(new Point(e.X, e.Y));
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (doubleClickActivation) RaiseForCellAt(PointToClient(Control.MousePosition));
		}

		/// <summary>
		/// Lays the editor over the cell with the cell's text; Enter or leaving the editor writes
		/// the text back into the cell and hides the editor, Esc hides it without writing.
		/// </summary>
		public void StartEditing(Control editor, ListViewItem item, int subItem)
		{
			EndEditing(true);
			EnsureVisible(item.Index);
			Rectangle row = item.Bounds;
			Rectangle cell = new Rectangle(ColumnLeft(subItem), row.Y, Columns[subItem].Width, row.Height);
			Point location = PointToScreen(cell.Location);
			if (editor.Parent != null) location = editor.Parent.PointToClient(location);
			editor.Bounds = new Rectangle(location, cell.Size);
			editor.Text = item.SubItems[subItem].Text;
			this.editor = editor;
			editItem = item;
			editSubItem = subItem;
			editor.Leave += new EventHandler(Editor_Leave);
			editor.KeyPress += new KeyPressEventHandler(Editor_KeyPress);
			editor.Visible = true;
			editor.BringToFront();
			editor.Focus();
		}

		void Editor_Leave(object sender, EventArgs e)
		{
			EndEditing(true);
		}

		void Editor_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') EndEditing(true);
			else if (e.KeyChar == (char)Keys.Escape)
			{
				EndEditing(false);
				e.Handled = true;
			}
		}

		void EndEditing(bool acceptChanges)
		{
			if (editor == null) return;
			Control c = editor;
			editor = null;
			c.Leave -= new EventHandler(Editor_Leave);
			c.KeyPress -= new KeyPressEventHandler(Editor_KeyPress);
			if (acceptChanges && editSubItem < editItem.SubItems.Count) editItem.SubItems[editSubItem].Text = c.Text;
			c.Visible = false;
			editItem = null;
		}
	}
}
