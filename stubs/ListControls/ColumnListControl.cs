// Stand-in for the list-control library that the three forms import, which is not to be had.
// What ListView and TreeListView share: columns, the header and footer, rows of cells, check
// boxes, label edit, column reorder, moving rows by drag and drop, and the stored looks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Lists.Style;
using LidorSystems.IntegralUI.Style;

namespace LidorSystems.IntegralUI.Lists
{
    public abstract class ListColumn
    {
        internal ColumnListControl owner;
        private string headerText = "", footerText = "", footerContent = "";
        internal string headerContent = "";
        private int width = 100;
        private bool visible = true;
        private ColumnContentType contentType = ColumnContentType.Text;

        public string HeaderText { get { return headerText; } set { headerText = value ?? ""; Touch(); } }
        public int ImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public int Width { get { return width; } set { width = value; Touch(); } }
        public bool StyleFromParent { get; set; } = true;
        public ColumnFormatStyle FormatStyle { get; } = new ColumnFormatStyle();

        /// <summary>Exactly the last text set; the footer shows it when FooterContent is empty.</summary>
        public string FooterText { get { return footerText; } set { footerText = value ?? ""; Touch(); } }
        public string FooterContent { get { return footerContent; } set { footerContent = value ?? ""; Touch(); } }
        public bool Visible { get { return visible; } set { visible = value; Touch(); } }
        public ColumnContentType ContentType { get { return contentType; } set { contentType = value; Touch(); } }

        /// <summary>Selecting a column makes it the control's selected column and unselects the others.</summary>
        public bool Selected
        {
            get { return owner != null && owner.selectedColumn == this; }
            set
            {
                if (owner != null && (value || owner.selectedColumn == this))
                    owner.selectedColumn = value ? this : null;
                Touch();
            }
        }

        public int Index { get { return owner == null ? -1 : owner.columns.IndexOf(this); } }

        internal string HeaderDisplay { get { return headerContent.Length > 0 ? Markup.ToText(headerContent) : headerText; } }
        internal string FooterDisplay { get { return footerContent.Length > 0 ? Markup.ToText(footerContent) : footerText; } }

        internal void Touch()
        {
            if (owner != null)
                owner.Changed();
        }
    }

    public abstract class SubItemBase
    {
        internal string text = "", content = "";
    }

    /// <summary>What a list view item and a tree node share: text, markup, images, check box and cells.</summary>
    public abstract class ColumnRow : ListRow
    {
        internal const int Unset = -2;
        internal string content = "";
        internal readonly List<SubItemBase> cells = new List<SubItemBase>();
        internal CheckState checkState;
        internal int imageIndex = Unset, selectedImageIndex = Unset;

        public object Tag { get; set; }
        public bool CheckBoxVisible { get; set; }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; } }
        public int SelectedImageIndex { get { return selectedImageIndex; } set { selectedImageIndex = value; } }
        public int StateImageIndex { get; set; } = -1;
        public string Content { get { return content; } set { content = value ?? ""; } }

        public bool Selected
        {
            get { return selected; }
            set
            {
                ColumnListControl owner = OwnerControl as ColumnListControl;
                if (owner != null)
                    owner.SetRowSelected(this, value);
                else
                    selected = value;
            }
        }

        /// <summary>The row's own text: its markup without tags, else its text.</summary>
        internal string RowText { get { return content.Length > 0 ? Markup.ToText(content) : text; } }

        /// <summary>What the cell under a column shows: SubItems[i], as markup text where the column holds markup.</summary>
        internal string CellText(ListColumn column)
        {
            int i = column.Index;
            if (i < cells.Count)
            {
                SubItemBase cell = cells[i];
                if (column.ContentType != ColumnContentType.Text && cell.content.Length > 0)
                    return Markup.ToText(cell.content);
                return cell.text;
            }
            return i == 0 ? RowText : "";
        }
    }

    public abstract class ColumnListControl : ListControlBase
    {
        internal readonly List<ListColumn> columns = new List<ListColumn>();
        // Columns in the order they are shown; Columns[i] keeps its index for the form's lookups.
        internal readonly List<ListColumn> displayOrder = new List<ListColumn>();
        internal ListColumn selectedColumn;
        internal ListItemFormatStyle formatStyle = new ListItemFormatStyle();
        private ImageList imageList, stateImageList, columnImageList;
        private bool checkBoxes;
        private ListItemHighlightType highlightType = ListItemHighlightType.Full;
        private ListColumn pressedHeader;
        private TextBox editor;
        private ColumnRow editRow;
        private readonly Timer editTimer = new Timer();

        internal const int Indent = 16, CheckSize = 13;

        protected ColumnListControl()
        {
            editTimer.Interval = SystemInformation.DoubleClickTime;
            editTimer.Tick += delegate
            {
                editTimer.Stop();
                if (editRow != null && editRow.selected)
                    BeginEdit(editRow);
            };
        }

        public ImageList ImageList { get { return imageList; } set { imageList = value; Changed(); } }
        public ImageList StateImageList { get { return stateImageList; } set { stateImageList = value; Changed(); } }
        public ImageList ColumnImageList { get { return columnImageList; } set { columnImageList = value; Changed(); } }
        public int ImageIndex { get; set; }
        public int SelectedImageIndex { get; set; }
        public bool CheckBoxes { get { return checkBoxes; } set { checkBoxes = value; Changed(); } }
        public ListItemHighlightType ItemHighlightType { get { return highlightType; } set { highlightType = value; ContentPanel.Invalidate(); } }
        public bool LabelEdit { get; set; }
        public bool AllowColumnReorder { get; set; }
        public bool AllowSelectionCheck { get; set; }

        // Stored only: the real library's renderer is not rebuilt here.
        public VisualStyle VisualStyle { get; set; } = VisualStyle.Vista;
        public bool UseTheme { get; set; }
        public bool UseThemeForSubItems { get; set; } = true;
        public WatermarkImage WatermarkImage { get; set; } = new WatermarkImage();
        public FadingEffect FadingEffect { get; set; } = FadingEffect.Default;
        public FadingSpeed FadingSpeed { get; set; } = FadingSpeed.Normal;

        public void SuspendPaint() { SuspendUpdate(); }
        public void ResumePaint() { ResumeUpdate(); }

        internal virtual bool ShowsColumns { get { return true; } }
        internal virtual bool ThreeState { get { return false; } }
        internal virtual bool ShowsStateImages { get { return stateImageList != null; } }
        internal virtual int SortGlyph(ListColumn column) { return 0; }
        internal virtual void OnColumnClicked(ListColumn column, MouseButtons button) { }

        internal IEnumerable<ListColumn> ShownColumns
        {
            get
            {
                foreach (ListColumn column in displayOrder)
                    if (column.Visible)
                        yield return column;
            }
        }

        private int LineHeight { get { return Font.Height; } }

        private static int Lines(string s) { return s.Length == 0 ? 1 : s.Split('\n').Length; }

        internal int HeaderHeight
        {
            get
            {
                if (!ShowsColumns || columns.Count == 0)
                    return 0;
                int lines = 1;
                foreach (ListColumn column in ShownColumns)
                    lines = Math.Max(lines, Lines(column.HeaderDisplay));
                return Math.Max(18, lines * LineHeight + 5);
            }
        }

        internal int FooterHeight
        {
            get
            {
                if (!ShowsColumns)
                    return 0;
                int lines = 0;
                foreach (ListColumn column in ShownColumns)
                    if (column.FooterDisplay.Length > 0 || column.FooterText.Length > 0)
                        lines = Math.Max(lines, Lines(column.FooterDisplay));
                return lines == 0 ? 0 : lines * LineHeight + 6;
            }
        }

        internal override Rectangle RowArea
        {
            get
            {
                Rectangle r = ContentPanel.ClientRectangle;
                int top = HeaderHeight;
                return new Rectangle(0, top, r.Width, Math.Max(0, r.Height - top - FooterHeight));
            }
        }

        internal Size ImageSize { get { return imageList != null ? imageList.ImageSize : new Size(16, 16); } }

        /// <summary>The height of a row in the column layout: its tallest cell or image, plus padding.</summary>
        internal int RowHeight(ColumnRow row)
        {
            int lines = 1;
            foreach (ListColumn column in ShownColumns)
                lines = Math.Max(lines, Lines(row.CellText(column)));
            return Math.Max(ImageSize.Height, lines * LineHeight) + formatStyle.Padding.Vertical + 2;
        }

        /// <summary>Places rows one under another, as the Details view and the tree show them.</summary>
        internal Size LayoutColumnRows(IEnumerable<ColumnRow> shown, int y)
        {
            int width = 0;
            foreach (ListColumn column in ShownColumns)
                width += column.Width;
            foreach (ColumnRow row in shown)
            {
                int h = RowHeight(row);
                row.bounds = new Rectangle(0, y, width, h);
                rows.Add(row);
                y += h;
            }
            return new Size(width, y);
        }

        internal int ImageFor(ColumnRow row)
        {
            int own = row.selected ? row.selectedImageIndex : row.imageIndex;
            if (own != ColumnRow.Unset)
                return own;
            return row.selected ? SelectedImageIndex : ImageIndex;
        }

        internal static void DrawImage(Graphics g, ImageList list, int index, int x, int y)
        {
            if (list != null && index >= 0 && index < list.Images.Count)
                g.DrawImage(list.Images[index], x, y, list.ImageSize.Width, list.ImageSize.Height);
        }

        /// <summary>Draws text aligned in r on one line; wrapped, from the top of r, when several lines fit.</summary>
        internal void DrawText(Graphics g, string s, Rectangle r, ContentAlignment align, Color color, bool wrapped = false)
        {
            using (StringFormat format = new StringFormat(wrapped ? 0 : StringFormatFlags.NoWrap))
            using (SolidBrush brush = new SolidBrush(color))
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
                int h = (int)align;
                format.Alignment = (h & 0x444) != 0 ? StringAlignment.Far : (h & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Near;
                format.LineAlignment = wrapped || align <= ContentAlignment.TopRight ? StringAlignment.Near : align >= ContentAlignment.BottomLeft ? StringAlignment.Far : StringAlignment.Center;
                g.TextRenderingHint = formatStyle.TextRendering;
                g.DrawString(s, Font, brush, r, format);
            }
        }

        internal static ContentAlignment ToContent(HorizontalAlignment a)
        {
            return a == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : a == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
        }

        private static void Highlight(Graphics g, Rectangle r) { g.FillRectangle(SystemBrushes.Highlight, r); }

        /// <summary>The check box of a row whose first cell starts at x, in panel coordinates.</summary>
        internal static Rectangle CheckBoxRect(Rectangle r, int x)
        {
            return new Rectangle(x, r.Y + (r.Height - CheckSize) / 2, CheckSize, CheckSize);
        }

        /// <summary>Where the first cell's content starts: after the tree's indent and expander.</summary>
        internal virtual int ContentStart(ColumnRow row) { return 2; }

        internal virtual void DrawExpander(Graphics g, ColumnRow row, Rectangle r) { }

        /// <summary>Paints the lead of a row (check box, state image, image) from x; returns where its text starts.</summary>
        internal int PaintLead(Graphics g, ColumnRow row, Rectangle r, int x, ImageList images, int image)
        {
            if (checkBoxes && row.CheckBoxVisible)
            {
                Rectangle box = CheckBoxRect(r, x);
                ControlPaint.DrawCheckBox(g, box, (row.checkState == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
                if (row.checkState == CheckState.Indeterminate)
                    g.FillRectangle(SystemBrushes.ControlDark, Rectangle.Inflate(box, -3, -3));
                x += CheckSize + 3;
            }
            if (ShowsStateImages && row.StateImageIndex >= 0 && stateImageList != null)
            {
                DrawImage(g, stateImageList, row.StateImageIndex, x, r.Y + (r.Height - stateImageList.ImageSize.Height) / 2);
                x += stateImageList.ImageSize.Width + 2;
            }
            if (images != null)
            {
                DrawImage(g, images, image, x, r.Y + (r.Height - images.ImageSize.Height) / 2);
                x += images.ImageSize.Width + 2;
            }
            return x;
        }

        /// <summary>Paints a row with its cells under the shown columns, and its selection as ItemHighlightType says.</summary>
        internal void PaintColumnRow(Graphics g, ColumnRow row)
        {
            Rectangle r = ToPanel(row.bounds);
            Rectangle area = RowArea;
            if (r.Bottom < area.Top || r.Top > area.Bottom)
                return;
            bool lit = row.selected && highlightType != ListItemHighlightType.None;
            if (lit && highlightType == ListItemHighlightType.Full)
                Highlight(g, r);
            int x = r.X;
            bool first = true;
            foreach (ListColumn column in ShownColumns)
            {
                Rectangle cell = new Rectangle(x, r.Y, column.Width, r.Height);
                string text = row.CellText(column);
                ContentAlignment align = column.StyleFromParent ? ContentAlignment.MiddleLeft : ToContent(column.FormatStyle.ContentAlign);
                int textX = cell.X + formatStyle.Padding.Left;
                if (first)
                {
                    DrawExpander(g, row, r);
                    int start = cell.X + ContentStart(row);
                    textX = PaintLead(g, row, r, start, imageList, ImageFor(row));
                    int textWidth = Math.Min((int)g.MeasureString(text, Font).Width + 4, cell.Right - textX);
                    if (lit && highlightType == ListItemHighlightType.Partial)
                        Highlight(g, new Rectangle(start, r.Y, textX + textWidth - start, r.Height));
                    else if (lit && highlightType == ListItemHighlightType.TextOnly)
                        Highlight(g, new Rectangle(textX, r.Y, textWidth, r.Height));
                    if (lit)
                        PaintLead(g, row, r, start, imageList, ImageFor(row));
                }
                Color color = lit && (first || highlightType == ListItemHighlightType.Full) ? SystemColors.HighlightText : ForeColor;
                Rectangle textRect = new Rectangle(textX, cell.Y + formatStyle.Padding.Top, Math.Max(0, cell.Right - textX - formatStyle.Padding.Right), cell.Height - formatStyle.Padding.Vertical);
                DrawText(g, text, textRect, align, color);
                x += column.Width;
                first = false;
            }
        }

        internal void PaintHeaderAndFooter(Graphics g)
        {
            if (!ShowsColumns)
                return;
            int headerHeight = HeaderHeight, footerHeight = FooterHeight;
            Rectangle panel = ContentPanel.ClientRectangle;
            int x = -ScrollOffset.X;
            g.FillRectangle(SystemBrushes.Control, 0, 0, panel.Width, headerHeight);
            if (footerHeight > 0)
                g.FillRectangle(SystemBrushes.Control, 0, panel.Height - footerHeight, panel.Width, footerHeight);
            foreach (ListColumn column in ShownColumns)
            {
                Rectangle head = new Rectangle(x, 0, column.Width, headerHeight);
                if (column == selectedColumn)
                    g.FillRectangle(SystemBrushes.ControlLight, head);
                ControlPaint.DrawBorder3D(g, head, Border3DStyle.Etched);
                int textX = head.X + 3;
                if (columnImageList != null && column.ImageIndex >= 0)
                {
                    DrawImage(g, columnImageList, column.ImageIndex, textX, (headerHeight - columnImageList.ImageSize.Height) / 2);
                    textX += columnImageList.ImageSize.Width + 2;
                }
                DrawText(g, column.HeaderDisplay, new Rectangle(textX, 0, head.Right - textX - 12, headerHeight), ContentAlignment.MiddleLeft, ForeColor);
                int glyph = SortGlyph(column);
                if (glyph != 0)
                {
                    int cx = head.Right - 9, cy = headerHeight / 2;
                    g.FillPolygon(SystemBrushes.ControlDark, glyph > 0
                        ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 3) }
                        : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) });
                }
                if (footerHeight > 0)
                {
                    Rectangle foot = new Rectangle(x + 3, panel.Height - footerHeight, column.Width - 6, footerHeight);
                    ContentAlignment align = column.StyleFromParent ? ContentAlignment.MiddleLeft : column.FormatStyle.FooterTextAlign;
                    DrawText(g, column.FooterDisplay, foot, align, ForeColor);
                }
                x += column.Width;
            }
        }

        internal ListColumn HeaderAt(Point p)
        {
            if (!ShowsColumns || p.Y < 0 || p.Y >= HeaderHeight)
                return null;
            int x = -ScrollOffset.X;
            foreach (ListColumn column in ShownColumns)
            {
                if (p.X >= x && p.X < x + column.Width)
                    return column;
                x += column.Width;
            }
            return null;
        }

        internal virtual bool HitExpander(ColumnRow row, Point p) { return false; }

        internal override bool HandleMouseDown(MouseEventArgs e)
        {
            EndEdit(true);
            editTimer.Stop();
            pressedHeader = null;
            Point p = e.Location;
            if (ShowsColumns && p.Y < HeaderHeight)
            {
                pressedHeader = HeaderAt(p);
                return true;
            }
            if (ShowsColumns && p.Y >= ContentPanel.ClientSize.Height - FooterHeight)
                return true;
            ColumnRow row = RowAt(p) as ColumnRow;
            if (row == null || e.Button != MouseButtons.Left)
                return false;
            if (HitExpander(row, p))
                return true;
            if (checkBoxes && row.CheckBoxVisible)
            {
                Rectangle r = ToPanel(row.bounds);
                if (CheckBoxRect(r, r.X + ContentStart(row)).Contains(p))
                {
                    ToggleCheck(row);
                    return true;
                }
            }
            return false;
        }

        internal override void HandleMouseUp(MouseEventArgs e)
        {
            ListColumn pressed = pressedHeader;
            pressedHeader = null;
            if (pressed == null || e.Button != MouseButtons.Left)
                return;
            ListColumn over = HeaderAt(e.Location);
            if (AllowColumnReorder && over != null && over != pressed)
            {
                // Dragging a header onto another moves the column there.
                int to = displayOrder.IndexOf(over);
                displayOrder.Remove(pressed);
                displayOrder.Insert(to, pressed);
                Changed();
            }
            else if (over == pressed)
            {
                selectedColumn = pressed;
                ContentPanel.Invalidate();
                OnColumnClicked(pressed, e.Button);
            }
        }

        /// <summary>A click on the box cycles the check state; with AllowSelectionCheck, a selected row's state
        /// goes to every selected row.</summary>
        internal void ToggleCheck(ColumnRow row)
        {
            CheckState next;
            if (row.checkState == CheckState.Unchecked)
                next = CheckState.Checked;
            else if (row.checkState == CheckState.Checked && ThreeState)
                next = CheckState.Indeterminate;
            else
                next = CheckState.Unchecked;
            row.checkState = next;
            if (AllowSelectionCheck && row.selected)
                foreach (ListRow other in AllRows)
                    if (other.selected)
                        ((ColumnRow)other).checkState = next;
            ContentPanel.Invalidate();
        }

        internal void SetRowSelected(ColumnRow row, bool value)
        {
            if (value && SelectionMode == SelectionMode.None)
                return;
            if (value && SelectionMode == SelectionMode.One)
                ClearSelection();
            row.selected = value;
            if (value)
                focusedRow = row;
            SelectionChanged(value ? row : null);
        }

        internal override void RowClicked(ListRow row, Keys modifiers)
        {
            // A click on the row that is already the selected one edits its label, unless a double-click follows.
            if (LabelEdit && modifiers == Keys.None && row.selected && row == focusedRow)
            {
                editRow = (ColumnRow)row;
                editTimer.Start();
                return;
            }
            base.RowClicked(row, modifiers);
        }

        internal override void PanelDoubleClick(EventArgs e)
        {
            editTimer.Stop();
            base.PanelDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && LabelEdit && focusedRow != null && focusedRow.selected)
            {
                BeginEdit((ColumnRow)focusedRow);
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>Where the label of a row is edited: over its text, in panel coordinates.</summary>
        internal Rectangle LabelRect(ColumnRow row)
        {
            Rectangle r = ToPanel(row.bounds);
            int x = r.X + ContentStart(row) + (checkBoxes && row.CheckBoxVisible ? CheckSize + 3 : 0) + (imageList != null ? imageList.ImageSize.Width + 2 : 0);
            int width = 150;
            foreach (ListColumn column in ShownColumns)
            {
                width = column.Width - (x - r.X);
                break;
            }
            return new Rectangle(x, r.Y, Math.Max(60, width), r.Height);
        }

        internal void BeginEdit(ColumnRow row)
        {
            EndEdit(true);
            editRow = row;
            editor = new TextBox { BorderStyle = BorderStyle.FixedSingle, Text = row.cells.Count > 0 ? row.cells[0].text : row.text };
            Rectangle r = LabelRect(row);
            editor.SetBounds(r.X, r.Y + Math.Max(0, (r.Height - editor.Height) / 2), r.Width, editor.Height);
            editor.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                {
                    e.Handled = true;
                    EndEdit(e.KeyCode == Keys.Enter);
                    Focus();
                }
            };
            editor.LostFocus += delegate { EndEdit(true); };
            ContentPanel.Controls.Add(editor);
            editor.Focus();
            editor.SelectAll();
        }

        /// <summary>Ends an edit: Enter writes the text to the row and its first cell, Esc drops it.</summary>
        internal void EndEdit(bool commit)
        {
            TextBox box = editor;
            if (box == null)
                return;
            editor = null;
            if (commit)
            {
                editRow.text = box.Text;
                if (editRow.cells.Count > 0)
                    editRow.cells[0].text = box.Text;
            }
            ContentPanel.Controls.Remove(box);
            box.Dispose();
            Changed();
        }

        // Moving rows by drag and drop, with AllowDrag and AllowDrop

        private sealed class RowDrag
        {
            public ColumnListControl Source;
            public List<ColumnRow> Rows;
        }

        internal override void StartDrag(ListRow row, MouseButtons button)
        {
            editTimer.Stop();
            if (!row.selected && SelectionMode != SelectionMode.None)
                ClickSelect(row, Keys.None);
            RowDrag drag = new RowDrag { Source = this, Rows = new List<ColumnRow>() };
            foreach (ListRow shown in rows)
                if (shown.selected || shown == row)
                    drag.Rows.Add((ColumnRow)shown);
            DoDragDrop(new DataObject(typeof(RowDrag).FullName, drag), DragDropEffects.Move);
        }

        private RowDrag OwnDrag(DragEventArgs e)
        {
            RowDrag drag = e.Data.GetData(typeof(RowDrag).FullName) as RowDrag;
            return drag != null && drag.Source == this ? drag : null;
        }

        /// <summary>The drop marker for a drop on target (null: empty space), in panel coordinates.</summary>
        internal abstract Rectangle DropMarkerFor(ColumnRow target);

        /// <summary>Moves the dragged rows as a drop on target (null: empty space) does.</summary>
        internal abstract void DropRows(List<ColumnRow> dragged, ColumnRow target);

        protected override void OnDragOver(DragEventArgs e)
        {
            RowDrag drag = OwnDrag(e);
            if (drag != null)
                e.Effect = DragDropEffects.Move;
            base.OnDragOver(e);
            if (drag != null && e.Effect != DragDropEffects.None)
                SetDropMarker(DropMarkerFor(RowAt(ContentPanel.PointToClient(new Point(e.X, e.Y))) as ColumnRow));
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            RowDrag drag = OwnDrag(e);
            if (drag != null && e.Effect == DragDropEffects.Move)
            {
                SuspendUpdate();
                DropRows(drag.Rows, RowAt(ContentPanel.PointToClient(new Point(e.X, e.Y))) as ColumnRow);
                ResumeUpdate();
            }
            base.OnDragDrop(e);
        }
    }
}

namespace LidorSystems.IntegralUI.Lists.Collections
{
    public class ColumnCollection<TColumn> : IEnumerable where TColumn : ListColumn
    {
        private readonly ColumnListControl owner;

        internal ColumnCollection(ColumnListControl owner) { this.owner = owner; }

        public int Count { get { return owner.columns.Count; } }

        public TColumn this[int index] { get { return (TColumn)owner.columns[index]; } }

        public void Add(TColumn column)
        {
            column.owner = owner;
            owner.columns.Add(column);
            owner.displayOrder.Add(column);
            owner.Changed();
        }

        public void Clear()
        {
            foreach (ListColumn column in owner.columns)
                column.owner = null;
            owner.columns.Clear();
            owner.displayOrder.Clear();
            owner.selectedColumn = null;
            owner.Changed();
        }

        public IEnumerator GetEnumerator() { return owner.columns.ToArray().GetEnumerator(); }
    }

    public class SubItemCollection<TSubItem> : IEnumerable where TSubItem : SubItemBase
    {
        private readonly List<SubItemBase> cells;

        internal SubItemCollection(List<SubItemBase> cells) { this.cells = cells; }

        public int Count { get { return cells.Count; } }

        public TSubItem this[int index] { get { return (TSubItem)cells[index]; } }

        public void Add(TSubItem subItem) { cells.Add(subItem); }

        public void AddRange(TSubItem[] subItems) { cells.AddRange(subItems); }

        public IEnumerator GetEnumerator() { return cells.ToArray().GetEnumerator(); }
    }
}
