// Stand-in for the list-control library that the three forms import, which is not to be had.
// The list box: items owned by one list at a time, a live selection, the built-in (Predefined)
// drag and drop of an ObjectCollection, and the ItemDrag event of the Custom mode.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Collections;
using LidorSystems.IntegralUI.Controls.Style;
using LidorSystems.IntegralUI.Lists.Collections;
using LidorSystems.IntegralUI.Lists.Style;
using LidorSystems.IntegralUI.Style;

namespace LidorSystems.IntegralUI.Lists
{
    public class ListBox : ListControlBase
    {
        private readonly ListBoxItemCollection items;
        private readonly ListBoxItemCollection selectedItems;

        public ListBox()
        {
            items = new ListBoxItemCollection(this, false);
            selectedItems = new ListBoxItemCollection(this, true);
            ResumeUpdate();
        }

        public BackgroundProcessStyle BackgroundProcessStyle { get; set; } = new BackgroundProcessStyle();
        public ControlFormatStyle FormatStyle { get; set; } = new ControlFormatStyle();
        public ListItemFormatStyle ItemFormatStyle { get; set; } = new ListItemFormatStyle();
        public LabelEditStyle LabelEditStyle { get; set; } = new LabelEditStyle();
        public ToolTipStyle ToolTipStyle { get; set; } = new ToolTipStyle();
        public DragDropMode DragDropMode { get; set; } = DragDropMode.Predefined;
        public bool ShowDropMarker { get; set; } = true;

        public event ItemDragEventHandler ItemDrag;

        public ListBoxItemCollection Items { get { return items; } }

        /// <summary>The selected items in row order: one live collection, always the same instance.</summary>
        public ListBoxItemCollection SelectedItems { get { return selectedItems; } }

        public ListBoxItem SelectedItem { get { return (ListBoxItem)SelectedRow; } }

        /// <summary>The item whose row holds the point, in ContentPanel coordinates; null over empty space.</summary>
        public ListBoxItem GetItemAt(Point p)
        {
            return (ListBoxItem)RowAt(p);
        }

        /// <summary>The index to insert at: the target's index over the upper half of the row where it was
        /// last drawn, the next index over its lower half, and -1 when the target is not in this list.</summary>
        public int GetDropPos(ListBoxItem target, Point p)
        {
            if (target == null || target.Parent != this)
                return -1;
            Rectangle r = ToPanel(target.bounds);
            return p.Y < r.Top + r.Height / 2 ? target.Index : target.Index + 1;
        }

        internal override IEnumerable<ListRow> AllRows
        {
            get
            {
                foreach (ListBoxItem item in items.list)
                    yield return item;
            }
        }

        internal override Size BuildLayout(Size area)
        {
            int h = Font.Height + ItemFormatStyle.Padding.Vertical + 2, y = 0;
            foreach (ListBoxItem item in items.list)
            {
                item.bounds = new Rectangle(0, y, area.Width, h);
                rows.Add(item);
                y += h;
            }
            return new Size(area.Width, y);
        }

        internal override void PaintRows(Graphics g)
        {
            Rectangle area = RowArea;
            foreach (ListRow row in rows)
            {
                Rectangle r = ToPanel(row.bounds);
                if (r.Bottom < area.Top || r.Top > area.Bottom)
                    continue;
                if (row.selected)
                    g.FillRectangle(SystemBrushes.Highlight, r);
                Rectangle text = new Rectangle(r.X + ItemFormatStyle.Padding.Left + 2, r.Y, r.Width - ItemFormatStyle.Padding.Horizontal - 2, r.Height);
                TextRenderer.DrawText(g, row.text, Font, text, row.selected ? SystemColors.HighlightText : ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }

        internal override void SelectionChanged(ListRow row)
        {
            selectedItems.list.Clear();
            foreach (ListBoxItem item in items.list)
                if (item.selected)
                    selectedItems.list.Add(item);
            base.SelectionChanged(row);
        }

        /// <summary>Custom mode raises ItemDrag for the form; Predefined mode drags an ObjectCollection of the items.</summary>
        internal override void StartDrag(ListRow row, MouseButtons button)
        {
            ListBoxItem item = (ListBoxItem)row;
            if (DragDropMode == DragDropMode.Custom)
            {
                if (!item.selected && SelectionMode != SelectionMode.None)
                    ClickSelect(item, Keys.None);
                if (ItemDrag != null)
                    ItemDrag(this, new ItemDragEventArgs(button, item));
                return;
            }
            ObjectCollection data = new ObjectCollection();
            if (item.selected)
                foreach (ListBoxItem selected in selectedItems.list)
                    data.Add(selected);
            else
                data.Add(item);
            DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
        }

        private bool IsBuiltInDrop(DragEventArgs e)
        {
            return DragDropMode == DragDropMode.Predefined && e.Data.GetDataPresent(typeof(ObjectCollection));
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            if (IsBuiltInDrop(e))
            {
                if ((e.KeyState & 8) == 8 && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.Move;
            }
            base.OnDragOver(e);

            Rectangle line = Rectangle.Empty;
            if (ShowDropMarker && e.Effect != DragDropEffects.None)
            {
                Point p = ContentPanel.PointToClient(new Point(e.X, e.Y));
                ListBoxItem target = GetItemAt(p);
                int y = rows.Count > 0 ? ToPanel(rows[rows.Count - 1].bounds).Bottom : RowArea.Top;
                if (target != null)
                {
                    Rectangle r = ToPanel(target.bounds);
                    y = GetDropPos(target, p) == target.Index ? r.Top : r.Bottom;
                }
                line = new Rectangle(RowArea.Left, y, RowArea.Width, 0);
            }
            SetDropMarker(line);
        }

        /// <summary>Predefined mode inserts the dragged items at GetDropPos: moved, or copied as clones.</summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            if (IsBuiltInDrop(e) && e.Effect != DragDropEffects.None)
            {
                ObjectCollection data = (ObjectCollection)e.Data.GetData(typeof(ObjectCollection));
                bool copy = e.Effect == DragDropEffects.Copy;
                Point p = ContentPanel.PointToClient(new Point(e.X, e.Y));
                ListBoxItem target = GetItemAt(p);
                int pos = target == null ? items.Count : GetDropPos(target, p);
                // The items land before this one; a moved item is never its own anchor.
                ListBoxItem anchor = null;
                for (int i = pos; i < items.Count && anchor == null; i++)
                    if (copy || !data.list.Contains(items[i]))
                        anchor = items[i];

                SuspendUpdate();
                foreach (object obj in data)
                {
                    ListBoxItem item = obj as ListBoxItem;
                    if (item != null)
                        items.Insert(anchor == null ? items.Count : anchor.Index, copy ? (ListBoxItem)item.Clone() : item);
                }
                ResumeUpdate();
            }
            base.OnDragDrop(e);
        }
    }

    public class ListBoxItem : ListRow, ICloneable
    {
        internal ListBox owner;

        public ListBoxItem(string text)
        {
            this.text = text ?? "";
        }

        public string Text { get { return text; } }

        /// <summary>The item's position in its list, or -1 when it is in none.</summary>
        public int Index { get { return owner == null ? -1 : owner.Items.list.IndexOf(this); } }

        public ListBox Parent { get { return owner; } }

        internal override ListControlBase OwnerControl { get { return owner; } }

        public void Remove()
        {
            if (owner != null)
                owner.Items.Detach(this);
        }

        /// <summary>A new item with the same text, in no list and not selected.</summary>
        public object Clone()
        {
            return new ListBoxItem(text);
        }
    }
}

namespace LidorSystems.IntegralUI.Lists.Collections
{
    /// <summary>A list's items, or its selected items. An item belongs to one list at a time.</summary>
    public class ListBoxItemCollection : ObjectCollection
    {
        private readonly ListBox owner;
        private readonly bool selection;

        internal ListBoxItemCollection(ListBox owner, bool selection)
        {
            this.owner = owner;
            this.selection = selection;
        }

        public new ListBoxItem this[int index] { get { return (ListBoxItem)list[index]; } }

        public void Clear()
        {
            foreach (ListBoxItem item in list)
            {
                item.selected = false;
                if (!selection)
                    item.owner = null;
            }
            list.Clear();
            if (!selection)
                owner.ScrollToTop();
            owner.SelectionChanged(null);
            owner.Changed();
        }

        public void Add(ListBoxItem item)
        {
            Insert(list.Count, item);
        }

        public override int Add(object value)
        {
            Add((ListBoxItem)value);
            return list.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            Insert(index, (ListBoxItem)value);
        }

        /// <summary>Inserts before the item now at index; an item of another list leaves that list first,
        /// and an item of this list moves.</summary>
        public void Insert(int index, ListBoxItem item)
        {
            if (item.owner == owner)
            {
                int old = list.IndexOf(item);
                list.RemoveAt(old);
                if (old < index)
                    index--;
            }
            else if (item.owner != null)
                item.owner.Items.Detach(item);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), item);
            item.owner = owner;
            owner.Changed();
        }

        public bool Contains(ListBoxItem item)
        {
            return list.Contains(item);
        }

        /// <summary>Moves the item to the final position index; an index at or past the end means the end.</summary>
        public void SetChildIndex(ListBoxItem item, int index)
        {
            if (!list.Remove(item))
                return;
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), item);
            owner.Changed();
        }

        public override void RemoveAt(int index)
        {
            ListBoxItem item = this[index];
            if (selection)
            {
                item.selected = false;
                list.RemoveAt(index);
                owner.ContentPanel.Invalidate();
            }
            else
                Detach(item);
        }

        internal void Detach(ListBoxItem item)
        {
            list.Remove(item);
            item.owner = null;
            if (item.selected)
            {
                item.selected = false;
                owner.SelectedItems.list.Remove(item);
            }
            owner.Changed();
        }
    }
}
