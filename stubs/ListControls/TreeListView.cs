// Stand-in for the list-control library that the three forms import, which is not to be had.
// The tree list view: nodes with sub-items under columns, indented by level, expanded and
// collapsed by the expander, a double-click or the Right and Left keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Lists.Collections;
using LidorSystems.IntegralUI.Lists.Style;

namespace LidorSystems.IntegralUI.Lists
{
    public class TreeListView : ColumnListControl
    {
        private readonly TreeListViewNodeCollection nodes;
        private readonly ColumnCollection<TreeListViewColumn> columnCollection;

        public TreeListView()
        {
            nodes = new TreeListViewNodeCollection(this, null);
            columnCollection = new ColumnCollection<TreeListViewColumn>(this);
            ResumeUpdate();
        }

        public TreeListViewNodeCollection Nodes { get { return nodes; } }
        public ColumnCollection<TreeListViewColumn> Columns { get { return columnCollection; } }
        public ListItemFormatStyle NodeFormatStyle { get { return formatStyle; } set { formatStyle = value ?? new ListItemFormatStyle(); Changed(); } }
        public CheckMode CheckMode { get; set; } = CheckMode.Simple;

        /// <summary>Raised before a node expands; its children are read only after the handlers ran.</summary>
        public event ObjectCancelEventHandler BeforeExpand;

        /// <summary>Raised after a node collapsed, for that node only.</summary>
        public event ObjectEventHandler AfterCollapse;

        internal override bool ThreeState { get { return CheckMode == CheckMode.ThreeState; } }

        internal void Expand(TreeListViewNode node)
        {
            if (node.expanded)
                return;
            ObjectCancelEventArgs e = new ObjectCancelEventArgs(node);
            if (BeforeExpand != null)
                BeforeExpand(this, e);
            if (e.Cancel)
                return;
            node.expanded = true;
            Changed();
        }

        internal void Collapse(TreeListViewNode node)
        {
            if (!node.expanded)
                return;
            node.expanded = false;
            Changed();
            if (AfterCollapse != null)
                AfterCollapse(this, new ObjectEventArgs(node));
        }

        private void Toggle(TreeListViewNode node)
        {
            if (node.expanded)
                Collapse(node);
            else if (node.Nodes.list.Count > 0)
                Expand(node);
        }

        internal override IEnumerable<ListRow> AllRows
        {
            get
            {
                List<ListRow> all = new List<ListRow>();
                Collect(nodes.list, all, false);
                return all;
            }
        }

        /// <summary>Lists the nodes depth first; shownOnly keeps to the children of expanded nodes.</summary>
        private static void Collect(List<TreeListViewNode> list, List<ListRow> into, bool shownOnly)
        {
            foreach (TreeListViewNode node in list)
            {
                into.Add(node);
                if (node.expanded || !shownOnly)
                    Collect(node.Nodes.list, into, shownOnly);
            }
        }

        internal override Size BuildLayout(Size area)
        {
            List<ListRow> shown = new List<ListRow>();
            Collect(nodes.list, shown, true);
            return LayoutColumnRows(shown.ConvertAll(n => (ColumnRow)n), 0);
        }

        internal override void PaintRows(Graphics g)
        {
            g.SetClip(RowArea);
            foreach (ListRow row in rows)
                PaintColumnRow(g, (ColumnRow)row);
            g.ResetClip();
            PaintHeaderAndFooter(g);
        }

        /// <summary>Child rows are indented by level, after room for the expander.</summary>
        internal override int ContentStart(ColumnRow row)
        {
            return ((TreeListViewNode)row).Level * Indent + Indent + 2;
        }

        private Rectangle ExpanderRect(TreeListViewNode node)
        {
            Rectangle r = ToPanel(node.bounds);
            return new Rectangle(r.X + node.Level * Indent + 3, r.Y + (r.Height - 9) / 2, 9, 9);
        }

        internal override void DrawExpander(Graphics g, ColumnRow row, Rectangle r)
        {
            TreeListViewNode node = (TreeListViewNode)row;
            if (node.Nodes.list.Count == 0)
                return;
            Rectangle box = ExpanderRect(node);
            g.FillRectangle(SystemBrushes.Window, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            int cy = box.Y + box.Height / 2, cx = box.X + box.Width / 2;
            g.DrawLine(SystemPens.ControlText, box.X + 2, cy, box.Right - 2, cy);
            if (!node.expanded)
                g.DrawLine(SystemPens.ControlText, cx, box.Y + 2, cx, box.Bottom - 2);
        }

        internal override bool HitExpander(ColumnRow row, Point p)
        {
            TreeListViewNode node = (TreeListViewNode)row;
            if (node.Nodes.list.Count == 0 || !Rectangle.Inflate(ExpanderRect(node), 3, 3).Contains(p))
                return false;
            Toggle(node);
            return true;
        }

        internal override void PanelDoubleClick(EventArgs e)
        {
            TreeListViewNode node = RowAt(ContentPanel.PointToClient(Cursor.Position)) as TreeListViewNode;
            if (node != null)
                Toggle(node);
            base.PanelDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            TreeListViewNode node = focusedRow as TreeListViewNode;
            if (node != null && node.Tree == this && (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left))
            {
                if (e.KeyCode == Keys.Left)
                    Collapse(node);
                else if (node.Nodes.list.Count > 0)
                    Expand(node);
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        internal override Rectangle DropMarkerFor(ColumnRow target)
        {
            if (target == null)
                return new Rectangle(RowArea.Left, rows.Count > 0 ? ToPanel(rows[rows.Count - 1].bounds).Bottom : RowArea.Top, RowArea.Width, 0);
            return Rectangle.Inflate(ToPanel(target.bounds), -1, -1);
        }

        /// <summary>A dragged node moves under the node it is dropped on (onto empty space: to the roots);
        /// a node never moves under itself or its own child.</summary>
        internal override void DropRows(List<ColumnRow> dragged, ColumnRow target)
        {
            TreeListViewNode parent = (TreeListViewNode)target;
            foreach (ColumnRow row in dragged)
            {
                TreeListViewNode node = (TreeListViewNode)row;
                if (parent != null && (parent == node || parent.IsUnder(node)))
                    continue;
                if (parent != null)
                    Expand(parent);
                (parent != null ? parent.Nodes : nodes).Add(node);
            }
        }
    }

    public class TreeListViewNode : ColumnRow
    {
        internal TreeListViewNodeCollection collection;
        internal bool expanded;

        public TreeListViewNode(string text)
        {
            this.text = text ?? "";
            Nodes = new TreeListViewNodeCollection(null, this);
            SubItems = new SubItemCollection<TreeListViewSubItem>(cells);
        }

        public TreeListViewNodeCollection Nodes { get; }
        public SubItemCollection<TreeListViewSubItem> SubItems { get; }

        internal TreeListViewNode ParentNode { get { return collection == null ? null : collection.ownerNode; } }
        internal TreeListView Tree { get { return collection == null ? null : collection.Tree; } }
        internal int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

        /// <summary>Collapses the node as the expander does, raising AfterCollapse when it was expanded.</summary>
        public void Collapse()
        {
            if (Tree != null)
                Tree.Collapse(this);
        }

        internal bool IsUnder(TreeListViewNode node)
        {
            for (TreeListViewNode p = ParentNode; p != null; p = p.ParentNode)
                if (p == node)
                    return true;
            return false;
        }

        internal override ListControlBase OwnerControl { get { return Tree; } }
    }

    public class TreeListViewSubItem : SubItemBase
    {
        public TreeListViewSubItem(string text)
        {
            this.text = text ?? "";
        }

        public string Content { get { return content; } set { content = value ?? ""; } }
    }

    public class TreeListViewColumn : ListColumn { }
}

namespace LidorSystems.IntegralUI.Lists.Collections
{
    /// <summary>The root nodes of a tree, or a node's children. Adding and clearing raise no expand or collapse event.</summary>
    public class TreeListViewNodeCollection : IEnumerable
    {
        internal readonly List<TreeListViewNode> list = new List<TreeListViewNode>();
        private readonly TreeListView tree;
        internal readonly TreeListViewNode ownerNode;

        internal TreeListViewNodeCollection(TreeListView tree, TreeListViewNode ownerNode)
        {
            this.tree = tree;
            this.ownerNode = ownerNode;
        }

        internal TreeListView Tree { get { return ownerNode != null ? ownerNode.Tree : tree; } }

        public void Add(TreeListViewNode node)
        {
            if (node.collection != null)
                node.collection.Remove(node);
            node.collection = this;
            list.Add(node);
            Changed();
        }

        public void Clear()
        {
            foreach (TreeListViewNode node in list)
            {
                foreach (ListRow row in Subtree(node))
                    row.selected = false;
                node.collection = null;
            }
            list.Clear();
            Changed();
        }

        internal void Remove(TreeListViewNode node)
        {
            list.Remove(node);
            node.collection = null;
            Changed();
        }

        private static IEnumerable<ListRow> Subtree(TreeListViewNode node)
        {
            yield return node;
            foreach (TreeListViewNode child in node.Nodes.list)
                foreach (ListRow row in Subtree(child))
                    yield return row;
        }

        private void Changed()
        {
            if (Tree != null)
                Tree.Changed();
        }

        public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
    }
}
