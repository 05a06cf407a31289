/*
 * Exercises the folder explorer built on the tree list view against a prepared two-level folder:
 * Folder creates Apps holding Tools and files, Docs, and two top-level files, and each test shows
 * the form over it. Shown lists the rows in display order as level:name, and Node finds a row by
 * its text. Row, At, Expander and ClickBox turn a node into a ContentPanel point from its bounds,
 * its expander rectangle or its content start. Only shown rows can be found, so a node inside a
 * folder must be reached by expanding it first. The size footer is rechecked after each expand and
 * collapse because its total follows the files shown.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Lists;
using Xunit;
using static Demos.Tests.Ui;

namespace Demos.Tests
{
    /// <summary>003: the folder explorer on a tree list view, through its Form1 as its Main creates it.</summary>
    public class TreeListExplorerTests
    {
        /// <summary>Folders Apps (holding Tools, with one file, and files of 2 KB and 3 KB) and Docs; files of 1 KB and 5 KB.</summary>
        static ProgramFiles Folder()
        {
            var pf = new ProgramFiles();
            // Dir takes a nested path, so Apps/Tools creates both levels.
            pf.Dir("Apps/Tools");
            pf.Dir("Docs");
            pf.File("Apps/Tools/t.bin", 10);
            pf.File("Apps/a.bin", 2048);
            pf.File("Apps/b.bin", 3072);
            pf.File("one.txt", 1024);
            // Sizes are t.bin 10 bytes, a.bin 2048, b.bin 3072, one.txt 1024 and five.txt 5120.
            pf.File("five.txt", 5 * 1024);
            return pf;
        }

        static string Text(object node) { return Get<string>(node, "text"); }

        /// <summary>
        /// Sorted, so the checks do not depend on row order.
        /// </summary>
        static string[] Names(System.Collections.IEnumerable nodes) { return nodes.Cast<object>().Select(Text).OrderBy(s => s).ToArray(); }

        /// <summary>The rows as shown, each with its level.</summary>
        static string[] Shown(TreeListView tree)
        {
            // Only the rows list is read, so nodes under a collapsed parent are absent.
            return Get<List<ListRow>>(tree, "rows").Select(n => Get<int>(n, "Level") + ":" + Text(n)).ToArray();
        }

        static TreeListViewNode Node(TreeListView tree, string name)
        {
            // First throws InvalidOperationException when the name is not a shown row.
            return Get<List<ListRow>>(tree, "rows").Cast<TreeListViewNode>().First(n => Text(n) == name);
        }

        /// <summary>
        /// ToPanel moves the node bounds into ContentPanel coordinates.
        /// </summary>
        static Rectangle Row(TreeListView tree, string name) { return (Rectangle)Call(tree, "ToPanel", Get<Rectangle>(Node(tree, name), "bounds")); }

        /// <summary>
        /// 80 pixels in and halfway down the row.
        /// </summary>
        static Point At(TreeListView tree, string name) { Rectangle r = Row(tree, name); return new Point(r.X + 80, r.Y + r.Height / 2); }

        /// <summary>
        /// 4,4 inside the node's expander rectangle.
        /// </summary>
        static Point Expander(TreeListView tree, string name) { Rectangle r = (Rectangle)Call(tree, "ExpanderRect", Node(tree, name)); return new Point(r.X + 4, r.Y + 4); }

        /// <summary>
        /// Columns[1] is the Size column; this is its displayed footer.
        /// </summary>
        static string SizeFooter(TreeListView tree) { return Get<string>(tree.Columns[1], "FooterDisplay"); }

        [Fact]
        public void StartListsFoldersAndFilesWithTheFooters()
        {
            using (var pf = Folder())
            {
                // A folder this account may not read is listed with no expander.
                pf.LockedDir("Locked");
                // Created before the form and read under the other account, so the first listing
                // meets a folder it cannot read.
                using (new OtherUser())
                using (var form = Show(new IntegralUITreeListExplorer.Form1()))
                {
                    var tree = Get<TreeListView>(form, "treeListView1");
                    Assert.Equal(new[] { "Apps", "Docs", "five.txt", "Locked", "one.txt" }, Names(tree.Nodes));
                    // The first three rows are the folders, each at level 0.
                    Assert.Equal(new[] { "0:Apps", "0:Docs", "0:Locked" }, Shown(tree).Take(3).OrderBy(s => s));
                    Assert.Equal("1 KB", Get<string>(Node(tree, "one.txt").SubItems[1], "text"));
                    // A folder with contents holds one child named Empty until opened; the empty
                    // Docs and the unreadable Locked hold none.
                    Assert.Equal(new[] { "Empty" }, Names(Node(tree, "Apps").Nodes));
                    Assert.Empty(Names(Node(tree, "Docs").Nodes));
                    Assert.Empty(Names(Node(tree, "Locked").Nodes));
                    Assert.Equal(new[] { "Name", "Size", "Type" }, tree.Columns.Cast<ListColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
                    // Three folders and two files at the top level.
                    Assert.Equal("Folders 3, Files 2", Get<string>(tree.Columns[0], "FooterDisplay"));
                    // 1024 + 5120 = 6144 bytes gives 6 KB, and FooterText holds the bare 6.
                    Assert.Equal("6 KB", SizeFooter(tree));
                    Assert.Equal("6", tree.Columns[1].FooterText);
                }
            }
        }

        [Fact]
        public void ExpandAndCollapseByExpanderKeysAndDoubleClick()
        {
            using (var pf = Folder())
            using (var form = Show(new IntegralUITreeListExplorer.Form1()))
            {
                var tree = Get<TreeListView>(form, "treeListView1");
                var events = new List<string>();
                // Records the row count when BeforeExpand fires; the tree has 4 rows before Apps
                // is opened.
                tree.BeforeExpand += (s, e) => events.Add("BeforeExpand " + Text(e.Object) + " " + Shown(tree).Length);
                tree.AfterCollapse += (s, e) => events.Add("AfterCollapse " + Text(e.Object));
                LeftClick(tree.ContentPanel, Expander(tree, "Apps"));
                // Opening Apps adds a.bin, b.bin and Tools at level 1, below Apps.
                Assert.Equal(new[] { "1:a.bin", "1:b.bin", "1:Tools" }, Shown(tree).Where(s => s.StartsWith("1:")).OrderBy(s => s));
                Assert.True(Row(tree, "Tools").Y > Row(tree, "Apps").Y);
                // The child's content starts further right than its parent's.
                Assert.True((int)Call(tree, "ContentStart", Node(tree, "Tools")) > (int)Call(tree, "ContentStart", Node(tree, "Apps")));
                // The two opened files add 2048 + 3072 bytes: 6144 + 5120 = 11264, or 11 KB.
                Assert.Equal("11 KB", SizeFooter(tree));

                LeftClick(tree.ContentPanel, At(tree, "Apps"));
                // Left on the selected folder collapses it: back to 4 rows and 6 KB, with the
                // Empty child in place again.
                Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Left));
                Assert.Equal(4, Shown(tree).Length);
                Assert.Equal("6 KB", SizeFooter(tree));
                Assert.Equal(new[] { "Empty" }, Names(Node(tree, "Apps").Nodes));
                // Right opens it again.
                Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Right));
                Assert.Equal("11 KB", SizeFooter(tree));
                // A double-click on the open folder's row collapses it.
                Xdo("mousemove " + Screen(tree.ContentPanel, At(tree, "Apps")) + " click --repeat 2 --delay 80 1");
                Assert.Equal("6 KB", SizeFooter(tree));
                // Each BeforeExpand saw 4 rows, so both expands started from the collapsed tree.
                Assert.Equal(new[] { "BeforeExpand Apps 4", "AfterCollapse Apps", "BeforeExpand Apps 4", "AfterCollapse Apps" }, events);

                // A folder that holds only files opens; collapsing its parent takes its files off too.
                LeftClick(tree.ContentPanel, Expander(tree, "Apps"));
                LeftClick(tree.ContentPanel, Expander(tree, "Tools"));
                Assert.Contains("2:t.bin", Shown(tree));
                // t.bin is only 10 bytes, yet the total goes from 11 KB to 12 KB: 11274 bytes
                // rounds up.
                Assert.Equal("12 KB", SizeFooter(tree));
                LeftClick(tree.ContentPanel, Expander(tree, "Apps"));
                // Collapsing Apps drops t.bin as well, back to 6 KB.
                Assert.Equal("6 KB", SizeFooter(tree));

                // A subfolder this account may not read is listed with no expander.
                pf.LockedDir("Apps/Locked");
                using (new OtherUser())
                    LeftClick(tree.ContentPanel, Expander(tree, "Apps"));
                Assert.Empty(Names(Node(tree, "Locked").Nodes));
                // Reopened under the other account, the total is 11 KB again, so t.bin is not
                // counted.
                Assert.Equal("11 KB", SizeFooter(tree));
            }
        }
    
        [Fact]
        public void ACancelledBeforeExpandShowsNoChildren()
        {
            using (Folder())
            using (var form = Show(new IntegralUITreeListExplorer.Form1()))
            {
                var tree = Get<TreeListView>(form, "treeListView1");
                // Every expand is cancelled.
                tree.BeforeExpand += (s, e) => e.Cancel = true;
                LeftClick(tree.ContentPanel, Expander(tree, "Apps"));
                Assert.Equal(4, Shown(tree).Length);
                // The row count stays 4, and the node's expanded flag stays false.
                Assert.False(Get<bool>(Node(tree, "Apps"), "expanded"));
            }
        }

        [Fact]
        public void RightClickOnTheHeaderOpensTheColumnMenu()
        {
            using (Folder())
            using (var form = Show(new IntegralUITreeListExplorer.Form1()))
            {
                var tree = Get<TreeListView>(form, "treeListView1");
                var menu = Get<ContextMenu>(form, "mnuColumns");
                Assert.False(ColumnMenuOpens(form, tree.ContentPanel, At(tree, "Docs")));
                // A point on the header strip, 120 pixels in, opens the menu; a point on a row
                // does not.
                Assert.True(ColumnMenuOpens(form, tree.ContentPanel, new Point(120, 8)));
                menu.MenuItems[5].PerformClick();
                menu.MenuItems[2].PerformClick();
                // After menu items 5 and 2 are clicked, the visible columns are Name, Size and
                // Attributes.
                Assert.Equal(new[] { "Name", "Size", "Attributes" }, Get<List<ListColumn>>(tree, "displayOrder").Where(c => c.Visible).Select(c => c.HeaderText));
            }
        }

        static string State(TreeListView tree, string name) { return Get<CheckState>(Node(tree, name), "checkState").ToString(); }

        static void ClickBox(TreeListView tree, string name)
        {
            Rectangle r = Row(tree, name);
            // ContentStart gives the node's content offset within the row, and the click lands 6
            // pixels past it, so it hits the box at any level.
            LeftClick(tree.ContentPanel, new Point(r.X + (int)Call(tree, "ContentStart", Node(tree, name)) + 6, r.Y + r.Height / 2));
        }

        [Fact]
        public void CheckBoxesTakeTwoOrThreeStates()
        {
            using (Folder())
            using (var form = Show(new IntegralUITreeListExplorer.Form1()))
            {
                var tree = Get<TreeListView>(form, "treeListView1");
                Click(form, "mnuCheckBoxes");
                var states = new List<string>();
                for (int i = 0; i < 3; i++)
                {
                    ClickBox(tree, "Docs");
                    states.Add(State(tree, "Docs"));
                }
                Click(form, "mnuThreeState");
                for (int i = 0; i < 3; i++)
                {
                    ClickBox(tree, "Docs");
                    states.Add(State(tree, "Docs"));
                }
                // Two-state clicks run Checked, Unchecked, Checked; once three-state is on, the
                // next clicks run Indeterminate, Unchecked, Checked.
                Assert.Equal("Checked Unchecked Checked Indeterminate Unchecked Checked", string.Join(" ", states));
            }
        }

        [Fact]
        public void AppearanceAndBehaviorMenus()
        {
            using (Folder())
            using (var form = Show(new IntegralUITreeListExplorer.Form1()))
            {
                var tree = Get<TreeListView>(form, "treeListView1");
                Click(form, "mnuXP");
                Click(form, "mnuThemed");
                Click(form, "menuItem7");
                Click(form, "mnuFadingOffice2007");
                Click(form, "menuItem16");
                // The five menu clicks above are checked together here.
                Assert.Equal(LidorSystems.IntegralUI.Style.VisualStyle.XP, tree.VisualStyle);
                Assert.False(tree.UseTheme || tree.UseThemeForSubItems);
                Assert.Equal(ListItemHighlightType.Partial, tree.ItemHighlightType);
                Assert.Equal(LidorSystems.IntegralUI.FadingSpeed.VerySlow, tree.FadingSpeed);

                Click(form, "mnuAllowColReorder");
                Mouse(tree.ContentPanel, "MouseDown", new Point(320, 8));
                Mouse(tree.ContentPanel, "MouseUp", new Point(20, 8));
                // x 320 falls on the Size header and x 20 on Name, so Size moves to the front.
                Assert.Equal(new[] { "Size", "Name", "Type" }, Get<List<ListColumn>>(tree, "displayOrder").Where(c => c.Visible).Select(c => c.HeaderText));

                Click(form, "mnuAllowEdit");
                LeftClick(tree.ContentPanel, At(tree, "Docs"));
                Call(tree, "OnKeyDown", new KeyEventArgs(Keys.F2));
                var editor = tree.ContentPanel.Controls.OfType<TextBox>().Single();
                editor.Text = "Papers";
                Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                // The edit renames the Docs node to Papers.
                Assert.Equal("Papers", Get<string>(Node(tree, "Papers").SubItems[0], "text"));

                Click(form, "mnuDragDrop");
                RealDrag(tree.ContentPanel, At(tree, "one.txt"), tree.ContentPanel, At(tree, "Papers"));
                // Dropping a file on a folder's row makes it that folder's child.
                Assert.Equal(new[] { "one.txt" }, Names(Node(tree, "Papers").Nodes));
                // A drop 40 pixels below the last row, away from every node, returns the file to
                // the top level.
                RealDrag(tree.ContentPanel, At(tree, "one.txt"), tree.ContentPanel, new Point(100, Row(tree, "five.txt").Bottom + 40));
                Assert.Equal(new[] { "Apps", "five.txt", "one.txt", "Papers" }, Names(tree.Nodes));

                Click(form, "menuItem10");
                Click(form, "mnuSelectAll");
                // After menuItem10, Select All selects even the single child of the collapsed
                // Apps, which is not in the rows list, as well as every shown row.
                Assert.True(Get<bool>(Node(tree, "Apps").Nodes.Cast<object>().Single(), "selected"));
                Assert.All(Get<List<ListRow>>(tree, "rows"), n => Assert.True(((TreeListViewNode)n).Selected));
            }
        }

        [Fact]
        public void ShowEncodingRebuildsTheTreeWithMarkupShownAsText()
        {
            using (var pf = Folder())
            using (var form = Show(new IntegralUITreeListExplorer.Form1()))
            {
                var tree = Get<TreeListView>(form, "treeListView1");
                int collapses = 0;
                tree.AfterCollapse += delegate { collapses++; };
                LeftClick(tree.ContentPanel, Expander(tree, "Apps"));
                Click(form, "mnuEncoding");
                // Toggling encoding rebuilds the tree without raising AfterCollapse, and the
                // rebuilt tree shows only the 4 top-level rows.
                Assert.Equal(0, collapses);
                Assert.Equal(4, Shown(tree).Length);
                // The name cell adds the type and Apps' own counts: one folder and two files.
                Assert.Equal("Apps - File Folder\nFolders 1, Files 2", Call(Node(tree, "Apps"), "CellText", tree.Columns[0]));
                Assert.Equal("Apps (1)", Get<string>(Node(tree, "Apps"), "RowText"));
                // The encoded footer puts a space before the comma and counts Apps and Docs.
                Assert.Equal("Folders 2 , Files 2", Get<string>(tree.Columns[0], "FooterDisplay"));
                Assert.Equal("6 KB", SizeFooter(tree));
                // Encoding also changes the node padding and text rendering.
                Assert.Equal(new Padding(2, 4, 2, 4), tree.NodeFormatStyle.Padding);
                Assert.Equal(System.Drawing.Text.TextRenderingHint.AntiAlias, tree.NodeFormatStyle.TextRendering);

                Click(form, "mnuEncoding");
                Assert.Equal("Apps", Call(Node(tree, "Apps"), "CellText", tree.Columns[0]));

                // A folder this account may not read is shown without its counts.
                pf.LockedDir("Locked");
                using (new OtherUser())
                    Click(form, "mnuEncoding");
                // Under the other account the unreadable folder shows no counts.
                Assert.Equal("Locked - File Folder", Call(Node(tree, "Locked"), "CellText", tree.Columns[0]));
                Assert.Equal("Locked", Get<string>(Node(tree, "Locked"), "RowText"));
                Click(form, "mnuExit");
                // Exit either disposes or hides the form.
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }
    }
}
