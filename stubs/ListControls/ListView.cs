// Stand-in for the list-control library that the three forms import, which is not to be had.
// The list view: items with sub-items under columns, sorting by sub-item text or Tag, groups,
// and the Details, Small Icon, Large Icon and List views, each laid out plainly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Lists.Collections;
using LidorSystems.IntegralUI.Lists.Style;

namespace LidorSystems.IntegralUI.Lists
{
    public class ListView : ColumnListControl
    {
        private readonly ListViewItemCollection items;
        private readonly ListGroupCollection groups;
        private readonly ColumnCollection<ListViewColumn> columnCollection;
        private SortOrder sorting = SortOrder.None;
        private ListViewAppearance view = ListViewAppearance.Details;
        private bool showGroups;
        private ImageList largeImageList;
        // The group headers of the last layout, in scrolled content coordinates.
        private readonly List<KeyValuePair<ListViewGroup, Rectangle>> groupHeaders = new List<KeyValuePair<ListViewGroup, Rectangle>>();

        public ListView()
        {
            items = new ListViewItemCollection(this, null);
            groups = new ListGroupCollection(this);
            columnCollection = new ColumnCollection<ListViewColumn>(this);
            GroupFormatStyle.Owner = this;
            ResumeUpdate();
        }

        public ListViewItemCollection Items { get { return items; } }
        public ListGroupCollection Groups { get { return groups; } }
        public ColumnCollection<ListViewColumn> Columns { get { return columnCollection; } }

        public ListItemFormatStyle ItemFormatStyle { get { return formatStyle; } set { formatStyle = value ?? new ListItemFormatStyle(); Changed(); } }
        public ImageList LargeImageList { get { return largeImageList; } set { largeImageList = value; Changed(); } }
        public bool ShowStateImages { get; set; }
        public GroupFormatStyle GroupFormatStyle { get; } = new GroupFormatStyle();
        public ComparerObjectType ComparerObjectType { get; set; } = ComparerObjectType.SubItem;

        public ListViewAppearance View { get { return view; } set { view = value; Changed(); } }
        public bool ShowGroups { get { return showGroups; } set { showGroups = value; Changed(); } }

        public event ObjectEventHandler AfterSelect;
        public event ObjectClickEventHandler ColumnClick;

        /// <summary>Ascending or Descending sorts the items at once; None leaves their order.</summary>
        public SortOrder Sorting
        {
            get { return sorting; }
            set
            {
                sorting = value;
                if (value != SortOrder.None)
                    Sort();
            }
        }

        public ListViewColumn SelectedColumn
        {
            get { return (ListViewColumn)selectedColumn; }
            set { selectedColumn = value; Changed(); }
        }

        public ListViewItem SelectedItem { get { return (ListViewItem)SelectedRow; } }

        /// <summary>The item under the pointer, or null over empty space.</summary>
        public ListViewItem GetHoverItem()
        {
            Point p = ContentPanel.PointToClient(Cursor.Position);
            return ContentPanel.ClientRectangle.Contains(p) ? (ListViewItem)RowAt(p) : null;
        }

        /// <summary>Sorts the items, stably, by the selected column's sub-item text or Tag; descending
        /// only when Sorting is Descending.</summary>
        public void Sort()
        {
            List<ListViewItem> list = items.list;
            ListViewItem[] before = list.ToArray();
            Dictionary<ListViewItem, int> order = new Dictionary<ListViewItem, int>();
            for (int i = 0; i < before.Length; i++)
                order[before[i]] = i;
            list.Sort(delegate(ListViewItem a, ListViewItem b)
            {
                int c = Compare(a, b);
                return c != 0 ? c : order[a].CompareTo(order[b]);
            });
            Changed();
        }

        internal int Compare(ListViewItem a, ListViewItem b)
        {
            int c = CompareKeys(SortKey(a), SortKey(b));
            return sorting == SortOrder.Descending ? -c : c;
        }

        private object SortKey(ListViewItem item)
        {
            ListColumn column = selectedColumn;
            if (column == null)
                return item.text;
            int i = column.Index;
            if (i >= item.cells.Count)
                return null;
            ListViewSubItem cell = (ListViewSubItem)item.cells[i];
            return ComparerObjectType == ComparerObjectType.Tag ? cell.Tag : cell.text;
        }

        /// <summary>Nulls first; strings without case; like types by their own order; else by their text.</summary>
        internal static int CompareKeys(object a, object b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            if (a is string && b is string)
                return string.Compare((string)a, (string)b, StringComparison.CurrentCultureIgnoreCase);
            if (a.GetType() == b.GetType() && a is IComparable)
                return ((IComparable)a).CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        internal override bool ShowsColumns { get { return view == ListViewAppearance.Details; } }
        internal override bool ShowsStateImages { get { return ShowStateImages && base.ShowsStateImages; } }

        internal override int SortGlyph(ListColumn column)
        {
            if (column != selectedColumn || sorting == SortOrder.None)
                return 0;
            return sorting == SortOrder.Ascending ? 1 : -1;
        }

        /// <summary>A header click: the column is selected, then AfterSelect and ColumnClick are raised.</summary>
        internal override void OnColumnClicked(ListColumn column, MouseButtons button)
        {
            if (AfterSelect != null)
                AfterSelect(this, new ObjectEventArgs(column));
            if (ColumnClick != null)
                ColumnClick(this, new ObjectClickEventArgs(column, button));
        }

        internal override void SelectionChanged(ListRow row)
        {
            base.SelectionChanged(row);
            if (row != null && AfterSelect != null)
                AfterSelect(this, new ObjectEventArgs(row));
        }

        internal override IEnumerable<ListRow> AllRows
        {
            get
            {
                foreach (ListViewItem item in items.list)
                    yield return item;
            }
        }

        /// <summary>The items in display order: by group (in Groups order, each in its own order) when groups
        /// are shown, with the items in no group last; else in Items order.</summary>
        private List<KeyValuePair<ListViewGroup, List<ListViewItem>>> Sections()
        {
            List<KeyValuePair<ListViewGroup, List<ListViewItem>>> sections = new List<KeyValuePair<ListViewGroup, List<ListViewItem>>>();
            if (!showGroups)
            {
                sections.Add(new KeyValuePair<ListViewGroup, List<ListViewItem>>(null, items.list));
                return sections;
            }
            foreach (ListViewGroup group in groups.list)
                sections.Add(new KeyValuePair<ListViewGroup, List<ListViewItem>>(group, group.Items.list.FindAll(i => i.view == this)));
            sections.Add(new KeyValuePair<ListViewGroup, List<ListViewItem>>(null, items.list.FindAll(i => i.group == null || i.group.view != this)));
            return sections;
        }

        private int GroupHeaderHeight { get { return Font.Height + 10; } }

        internal override Size BuildLayout(Size area)
        {
            groupHeaders.Clear();
            int y = 0, width = area.Width;
            foreach (KeyValuePair<ListViewGroup, List<ListViewItem>> section in Sections())
            {
                if (section.Key != null)
                {
                    groupHeaders.Add(new KeyValuePair<ListViewGroup, Rectangle>(section.Key, new Rectangle(0, y, area.Width, GroupHeaderHeight)));
                    y += GroupHeaderHeight;
                }
                Size size = view == ListViewAppearance.Details ? LayoutColumnRows(section.Value.ConvertAll(i => (ColumnRow)i), y)
                    : LayoutCells(section.Value, y, area, view == ListViewAppearance.List && !showGroups);
                width = Math.Max(width, size.Width);
                y = size.Height;
            }
            return new Size(width, y);
        }

        private Size CellSize
        {
            get
            {
                int text = Font.Height + formatStyle.Padding.Vertical + 2;
                if (view == ListViewAppearance.LargeIcon)
                    return new Size(96, (largeImageList != null ? largeImageList.ImageSize.Height : 32) + 3 * Font.Height + 8);
                return new Size(view == ListViewAppearance.List ? 200 : 160, Math.Max(text, ImageSize.Height + 4));
            }
        }

        /// <summary>Icon and List views: cells flow across the rows (or, in List view, down the columns).</summary>
        private Size LayoutCells(List<ListViewItem> section, int top, Size area, bool downColumns)
        {
            Size cell = CellSize;
            int across = Math.Max(1, area.Width / cell.Width), down = Math.Max(1, area.Height / cell.Height);
            int right = 0, bottom = top;
            for (int i = 0; i < section.Count; i++)
            {
                int col = downColumns ? i / down : i % across, row = downColumns ? i % down : i / across;
                ListViewItem item = section[i];
                item.bounds = new Rectangle(col * cell.Width, top + row * cell.Height, cell.Width, cell.Height);
                rows.Add(item);
                right = Math.Max(right, item.bounds.Right);
                bottom = Math.Max(bottom, item.bounds.Bottom);
            }
            return new Size(right, bottom);
        }

        internal override void PaintRows(Graphics g)
        {
            Rectangle area = RowArea;
            g.SetClip(area);
            foreach (KeyValuePair<ListViewGroup, Rectangle> header in groupHeaders)
                PaintGroupHeader(g, header.Key, ToPanel(header.Value));
            foreach (ListRow row in rows)
            {
                if (view == ListViewAppearance.Details)
                    PaintColumnRow(g, (ColumnRow)row);
                else
                    PaintCell(g, (ListViewItem)row);
            }
            g.ResetClip();
            PaintHeaderAndFooter(g);
        }

        /// <summary>The group's header text, with a line under it, a line through it, or a shaded band behind it.</summary>
        private void PaintGroupHeader(Graphics g, ListViewGroup group, Rectangle r)
        {
            ListViewGroupDrawMode mode = GroupFormatStyle.DrawMode;
            if (mode == ListViewGroupDrawMode.Gradient)
                using (LinearGradientBrush brush = new LinearGradientBrush(r, SystemColors.ActiveCaption, BackColor, LinearGradientMode.Horizontal))
                    g.FillRectangle(brush, r);
            string text = group.UnFormattedHeaderText;
            int textWidth = (int)g.MeasureString(text, Font).Width + 8;
            DrawText(g, text, new Rectangle(r.X + 4, r.Y, r.Width - 4, r.Height), ContentAlignment.MiddleLeft, SystemColors.HotTrack);
            if (mode == ListViewGroupDrawMode.BottomLine)
                g.DrawLine(SystemPens.HotTrack, r.X + 2, r.Bottom - 2, r.Right - 4, r.Bottom - 2);
            else if (mode == ListViewGroupDrawMode.CenterLine)
                g.DrawLine(SystemPens.HotTrack, r.X + textWidth, r.Y + r.Height / 2, r.Right - 4, r.Y + r.Height / 2);
        }

        /// <summary>An item in the Small Icon, Large Icon or List view: its image and its own text, aligned by
        /// ItemFormatStyle.TextAlign.</summary>
        private void PaintCell(Graphics g, ListViewItem item)
        {
            Rectangle r = ToPanel(item.bounds);
            if (r.Bottom < RowArea.Top || r.Top > RowArea.Bottom)
                return;
            bool large = view == ListViewAppearance.LargeIcon;
            bool lit = item.selected && ItemHighlightType != ListItemHighlightType.None;
            string text = large ? item.RowText : item.RowText.Replace('\n', ' ');
            Rectangle inner = Rectangle.Inflate(r, -2, -2);
            Rectangle textRect;
            int leadX = inner.X;
            if (large)
            {
                int imageHeight = largeImageList != null ? largeImageList.ImageSize.Height : 32;
                textRect = new Rectangle(inner.X, inner.Y + imageHeight + 2, inner.Width, inner.Bottom - inner.Y - imageHeight - 2);
            }
            else
                textRect = inner;
            if (lit)
            {
                if (ItemHighlightType == ListItemHighlightType.Full)
                    g.FillRectangle(SystemBrushes.Highlight, inner);
                else if (ItemHighlightType == ListItemHighlightType.Partial || large)
                    g.FillRectangle(SystemBrushes.Highlight, large && ItemHighlightType == ListItemHighlightType.Partial ? inner : textRect);
            }
            if (large)
            {
                PaintLead(g, item, new Rectangle(inner.X, inner.Y, inner.Width, 16), inner.X, null, 0);
                if (largeImageList != null)
                    DrawImage(g, largeImageList, item.LargeImageIndex, inner.X + (inner.Width - largeImageList.ImageSize.Width) / 2, inner.Y);
            }
            else
            {
                textRect.X = PaintLead(g, item, inner, leadX, ImageList, ImageFor(item));
                textRect.Width = inner.Right - textRect.X;
                if (lit && ItemHighlightType == ListItemHighlightType.TextOnly)
                    g.FillRectangle(SystemBrushes.Highlight, new Rectangle(textRect.X, textRect.Y, Math.Min(textRect.Width, (int)g.MeasureString(text, Font).Width + 4), textRect.Height));
            }
            DrawText(g, text, textRect, formatStyle.TextAlign, lit ? SystemColors.HighlightText : ForeColor, large);
        }

        internal override Rectangle DropMarkerFor(ColumnRow target)
        {
            Rectangle area = RowArea;
            int y = rows.Count > 0 ? ToPanel(rows[rows.Count - 1].bounds).Bottom : area.Top;
            if (target != null)
            {
                Rectangle r = ToPanel(target.bounds);
                if (view != ListViewAppearance.Details)
                    return new Rectangle(r.X, r.Y, 0, r.Height);
                y = r.Top;
            }
            return new Rectangle(area.Left, y, area.Width, 0);
        }

        /// <summary>The dragged items move, in their order, before the item they are dropped on (to the end
        /// over empty space).</summary>
        internal override void DropRows(List<ColumnRow> dragged, ColumnRow target)
        {
            List<ListViewItem> list = items.list;
            while (target != null && dragged.Contains(target))
            {
                int next = list.IndexOf((ListViewItem)target) + 1;
                target = next < list.Count ? list[next] : null;
            }
            foreach (ColumnRow row in dragged)
                list.Remove((ListViewItem)row);
            int at = target == null ? list.Count : list.IndexOf((ListViewItem)target);
            foreach (ColumnRow row in dragged)
                list.Insert(at++, (ListViewItem)row);
            Changed();
        }
    }

    public class ListViewItem : ColumnRow
    {
        internal ListView view;
        internal ListViewGroup group;

        public ListViewItem(string text)
        {
            this.text = text ?? "";
            SubItems = new SubItemCollection<ListViewSubItem>(cells);
        }

        public ListViewItem(string text, int imageIndex, int selectedImageIndex) : this(text)
        {
            ImageIndex = imageIndex;
            SelectedImageIndex = selectedImageIndex;
        }

        public int LargeImageIndex { get; set; }
        public SubItemCollection<ListViewSubItem> SubItems { get; }

        internal override ListControlBase OwnerControl { get { return view; } }
    }

    public class ListViewSubItem : SubItemBase
    {
        public string Text { get { return text; } set { text = value ?? ""; } }
        public object Tag { get; set; }
        public string Content { get { return content; } set { content = value ?? ""; } }

        /// <summary>The markup's text without tags when Content is set, else Text; never null.</summary>
        public string UnFormattedText { get { return content.Length > 0 ? Markup.ToText(content) : text; } }
    }

    public class ListViewColumn : ListColumn
    {
        public string HeaderContent { get { return headerContent; } set { headerContent = value ?? ""; Touch(); } }
    }

    public class ListViewGroup
    {
        private readonly string headerText;
        internal ListView view;

        public ListViewGroup(string headerText)
        {
            this.headerText = headerText ?? "";
            Items = new ListViewItemCollection(null, this);
        }

        /// <summary>Membership only: adding an item here leaves the list view's Items as they are.</summary>
        public ListViewItemCollection Items { get; }

        public string UnFormattedHeaderText { get { return headerText.IndexOf('<') >= 0 ? Markup.ToText(headerText) : headerText; } }
    }
}

namespace LidorSystems.IntegralUI.Lists.Collections
{
    /// <summary>A list view's items, or a group's members. In a group, Add records membership only.</summary>
    public class ListViewItemCollection : IEnumerable
    {
        internal readonly List<ListViewItem> list = new List<ListViewItem>();
        private readonly ListView view;
        private readonly ListViewGroup group;

        internal ListViewItemCollection(ListView view, ListViewGroup group)
        {
            this.view = view;
            this.group = group;
        }

        private ListView View { get { return view ?? group.view; } }

        public int Count { get { return list.Count; } }

        public ListViewItem this[int index] { get { return list[index]; } }

        /// <summary>Adds the item; while Sorting is not None it goes in sorted order. In a group, the item leaves
        /// its previous group.</summary>
        public void Add(ListViewItem item)
        {
            if (group != null)
            {
                if (item.group == group)
                    return;
                if (item.group != null)
                    item.group.Items.list.Remove(item);
                item.group = group;
                list.Add(item);
            }
            else
            {
                if (item.view != null)
                    item.view.Items.list.Remove(item);
                item.view = view;
                int at = list.Count;
                if (view.Sorting != SortOrder.None)
                    while (at > 0 && view.Compare(list[at - 1], item) > 0)
                        at--;
                list.Insert(at, item);
            }
            if (View != null)
                View.Changed();
        }

        public void Clear()
        {
            foreach (ListViewItem item in list)
            {
                if (group != null)
                    item.group = null;
                else
                {
                    item.view = null;
                    item.selected = false;
                }
            }
            list.Clear();
            if (View != null)
                View.Changed();
        }

        /// <summary>Moves the item to the final position index; an index at or past the end means the end.</summary>
        public void SetChildIndex(ListViewItem item, int index)
        {
            if (!list.Remove(item))
                return;
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), item);
            if (View != null)
                View.Changed();
        }

        public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
    }

    public class ListGroupCollection : IEnumerable
    {
        internal readonly List<ListViewGroup> list = new List<ListViewGroup>();
        private readonly ListView view;

        internal ListGroupCollection(ListView view) { this.view = view; }

        public void Add(ListViewGroup group)
        {
            group.view = view;
            list.Add(group);
            view.Changed();
        }

        /// <summary>Drops every group and every membership; the items stay in the list view.</summary>
        public void Clear()
        {
            foreach (ListViewGroup group in list)
            {
                foreach (ListViewItem item in group.Items.list)
                    item.group = null;
                group.Items.list.Clear();
                group.view = null;
            }
            list.Clear();
            view.Changed();
        }

        public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
    }
}
