/*
 * Exercises the folder explorer built on the list view against a prepared folder: Folder creates a
 * known set of folders and files, and the form is shown over it. Each test then drives header
 * clicks, menu items, mouse gestures and keys before checking the rows. Shown reads the rows in
 * display order, which differs from Items once sorting or grouping reorders them. At, Header and
 * CheckBox turn a name into a ContentPanel point from the row bounds or the visible column widths.
 * Entries made after the form is shown appear only after mnuReset or mnuEncoding, and OtherUser
 * scopes the steps that meet an unreadable folder.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Lists;
using Xunit;
using static Demos.Tests.Ui;
using ListView = LidorSystems.IntegralUI.Lists.ListView;
using ListViewItem = LidorSystems.IntegralUI.Lists.ListViewItem;
using ListViewGroup = LidorSystems.IntegralUI.Lists.ListViewGroup;

namespace Demos.Tests
{
    /// <summary>002: the folder explorer on a list view, through its Form1 as its Main creates it.</summary>
    public class ListViewExplorerTests
    {
        /// <summary>Folders Apps (holding one file), docs, Zeta and System Volume Information; files of 0 bytes,
        /// 100 bytes, 40 KB and 1.5 MB (sparse), with and without an extension.</summary>
        static ProgramFiles Folder()
        {
            var pf = new ProgramFiles();
            // Dir returns the created folder's path, which is why inner.txt is written through
            // Path.Combine; the caller disposes the returned value in a using block.
            System.IO.File.WriteAllText(System.IO.Path.Combine(pf.Dir("Apps"), "inner.txt"), "x");
            pf.Dir("docs");
            pf.Dir("Zeta");
            // System Volume Information is created, but the start listing never shows it, though
            // the footer still counts four folders.
            pf.Dir("System Volume Information");
            pf.File("empty", 0);
            pf.File("notes.md", 100);
            pf.File("a.txt", 40 * 1024);
            // Sizes of 0, 100, 40960 and 1572864 bytes, so each file falls in a different size
            // order and size group.
            pf.File("big.iso", 1536 * 1024);
            return pf;
        }

        /// <summary>
        /// Names by the first subitem's text, casting each element to ListViewItem; this serves
        /// both Items and group members.
        /// </summary>
        static IEnumerable<string> Names(IEnumerable<object> items) { return items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text); }

        static string[] Names(ListView list) { return Names(list.Items.Cast<object>()).ToArray(); }

        /// <summary>The rows as shown, in display order.</summary>
        static string[] Shown(ListView list) { return Names(Get<List<ListRow>>(list, "rows")).ToArray(); }

        /// <summary>
        /// Reads the row bounds by name; At and CheckBox pass them through ToPanel before use.
        /// </summary>
        static Rectangle Bounds(object row) { return Get<Rectangle>(row, "bounds"); }

        /// <summary>
        /// First throws when no item has that name, so a missing row fails at once.
        /// </summary>
        static ListViewItem Item(ListView list, string name) { return list.Items.Cast<ListViewItem>().First(i => i.SubItems[0].Text == name); }

        /// <summary>The middle of an item's row or cell, in ContentPanel coordinates.</summary>
        static Point At(ListView list, string name)
        {
            Rectangle r = (Rectangle)Call(list, "ToPanel", Bounds(Item(list, name)));
            // 60 pixels in and halfway down, so a panel row at X 0, Y 30, Height 20 gives 60, 40.
            return new Point(r.X + 60, r.Y + r.Height / 2);
        }

        /// <summary>A point on a column's header.</summary>
        static Point Header(ListView list, string header)
        {
            // Walks the visible columns in display order from x 0, adding each width, so with Name
            // 200 wide the Size point is x 220; y 8 is taken as inside the header strip.
            int x = 0;
            foreach (ListColumn c in Get<List<ListColumn>>(list, "displayOrder").Where(c => c.Visible))
            {
                if (c.HeaderText == header)
                    return new Point(x + 20, 8);
                x += c.Width;
            }
            // A hidden or unknown header throws KeyNotFoundException instead of returning a point
            // on another column.
            throw new KeyNotFoundException(header);
        }

        [Fact]
        public void StartListsFoldersThenFilesWithTheFooters()
        {
            using (Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                // Folders come first, then files, each by name ignoring case; System Volume
                // Information is not among the rows.
                Assert.Equal(new[] { "Apps", "docs", "Zeta", "a.txt", "big.iso", "empty", "notes.md" }, Shown(list));
                Assert.Equal(new[] { "Name", "Size", "Type" }, Get<List<ListColumn>>(list, "displayOrder").Where(c => c.Visible).Select(c => c.HeaderText));
                // The Size and Type subitems: 40960 bytes show as 40 KB, and the extension serves
                // as the type.
                Assert.Equal(new[] { "40 KB", ".txt" }, Item(list, "a.txt").SubItems.Cast<ListViewSubItem>().Skip(1).Take(2).Select(s => s.Text));
                // The footer counts four folders, although three folder rows show.
                Assert.Equal("Folders 4, Files 4", Get<string>(list.Columns[0], "FooterDisplay"));
                // The files total 0 + 100 + 40960 + 1572864 = 1613924 bytes, about 1576.1 KB, and
                // the footer shows 1577 KB.
                Assert.Equal("1577 KB", Get<string>(list.Columns[1], "FooterDisplay"));
            }
        }
    
        [Fact]
        public void HeaderClicksSortByTextOrSizeAndFlipTheDirection()
        {
            using (var pf = Folder())
            {
                // Added before the form is shown, so it is in the first listing; at 3072 bytes it
                // falls between notes.md and a.txt by size but comes last by name.
                pf.File("zulu.txt", 3072);
                using (var form = Show(new IntegralUIListViewExplorer.Form1()))
                {
                    var list = Get<ListView>(form, "listView1");
                    var events = new List<string>();
                    list.AfterSelect += (s, e) => events.Add("AfterSelect " + ((ListColumn)e.Object).HeaderText);
                    list.ColumnClick += (s, e) => events.Add("ColumnClick " + ((ListColumn)e.Object).HeaderText + " " + e.Button);
                    LeftClick(list.ContentPanel, Header(list, "Size"));
                    // One click selects the column and then raises ColumnClick, in that order.
                    Assert.Equal(new[] { "AfterSelect Size", "ColumnClick Size Left" }, events);
                    Assert.Same(list.Columns[1], list.SelectedColumn);
                    // Sorting by size keeps folders first, here in reverse name order, and puts
                    // files smallest first: 0, 100, 3072, 40960, 1572864 bytes.
                    Assert.Equal(new[] { "Zeta", "docs", "Apps", "empty", "notes.md", "zulu.txt", "a.txt", "big.iso" }, Shown(list));
                    LeftClick(list.ContentPanel, Header(list, "Size"));
                    // A second click on the same header flips to descending, which also reverses
                    // the folders.
                    Assert.Equal(SortOrder.Descending, list.Sorting);
                    Assert.Equal(new[] { "Apps", "docs", "Zeta", "big.iso", "a.txt", "zulu.txt", "notes.md", "empty" }, Shown(list));
                    LeftClick(list.ContentPanel, Header(list, "Name"));
                    // Clicking another header keeps the descending direction: names run Z to A for
                    // both folders and files.
                    Assert.Equal(new[] { "Zeta", "docs", "Apps", "zulu.txt", "notes.md", "empty", "big.iso", "a.txt" }, Shown(list));
                    LeftClick(list.ContentPanel, Header(list, "Name"));
                    // A second Name click returns to ascending: the start order plus zulu.txt.
                    Assert.Equal(new[] { "Apps", "docs", "Zeta", "a.txt", "big.iso", "empty", "notes.md", "zulu.txt" }, Shown(list));
                }
            }
        }

        [Fact]
        public void EachViewLaysTheItemsOutItsOwnWay()
        {
            using (Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                Rectangle first = Bounds(Item(list, "Apps")), second = Bounds(Item(list, "docs"));
                // In Details the rows stack down one column.
                Assert.True(second.Y > first.Y && second.X == first.X);
                Click(form, "mnuSmallIcon");
                first = Bounds(Item(list, "Apps"));
                second = Bounds(Item(list, "docs"));
                // Small icons lay out left to right on a row.
                Assert.True(second.X > first.X && second.Y == first.Y);
                Assert.Equal(ListViewAppearance.SmallIcon, list.View);
                Click(form, "mnuLargeIcon");
                Assert.Equal(ContentAlignment.MiddleCenter, list.ItemFormatStyle.TextAlign);
                // Large icons center the text and make an item at least 48 pixels plus three font
                // lines tall.
                Assert.True(Bounds(Item(list, "Apps")).Height >= 48 + 3 * list.Font.Height);
                Click(form, "mnuList");
                first = Bounds(Item(list, "Apps"));
                second = Bounds(Item(list, "docs"));
                // List stacks down again, but an item is wider than the Name column.
                Assert.True(second.Y > first.Y && second.X == first.X && first.Width > list.Columns[0].Width);
                Assert.Equal(ContentAlignment.MiddleLeft, list.ItemFormatStyle.TextAlign);
                Click(form, "mnuDetails");
                Assert.Equal(ListViewAppearance.Details, list.View);
            }
        }

        static string[] Groups(ListView list)
        {
            // Each group as its header text, a colon, then its items' names joined by commas, in
            // group order.
            return list.Groups.Cast<ListViewGroup>().Select(g => g.UnFormattedHeaderText + ":" + string.Join(",", Names(g.Items.Cast<object>()))).ToArray();
        }

        [Fact]
        public void GroupsByNameSizeOrTypeAndBackToAFlatList()
        {
            using (Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                Click(form, "mnuShowGroups");
                // Groups by first letter, ignoring case, so Apps and a.txt share A.
                Assert.Equal(new[] { "A:Apps,a.txt", "B:big.iso", "D:docs", "E:empty", "N:notes.md", "Z:Zeta" }, Groups(list));
                // Rows follow the group order, while Items still holds the seven items.
                Assert.Equal(new[] { "Apps", "a.txt", "big.iso", "docs", "empty", "notes.md", "Zeta" }, Shown(list));
                Assert.Equal(7, list.Items.Count);
                Click(form, "mnuArrangeSize");
                // By size: folders first, then Zero holding both the empty file and the 100-byte
                // notes.md, Small for 40 KB and Large for 1.5 MB.
                Assert.Equal(new[] { "Folders:Zeta,docs,Apps", "Zero:empty,notes.md", "Small:a.txt", "Large:big.iso" }, Groups(list));
                Click(form, "mnuArrangeType");
                // By type: the file without an extension in the group with the empty header first,
                // then the extensions, then File Folder last.
                Assert.Equal(new[] { ":empty", ".iso:big.iso", ".md:notes.md", ".txt:a.txt", "File Folder:Zeta,docs,Apps" }, Groups(list));
                Click(form, "menuItem29");
                Assert.Equal(ListViewGroupDrawMode.Gradient, list.GroupFormatStyle.DrawMode);

                Click(form, "mnuShowGroups");
                // Turning groups off leaves a flat list in the order the type arrangement left,
                // not the start order.
                Assert.Equal(new[] { "Zeta", "docs", "Apps", "empty", "big.iso", "notes.md", "a.txt" }, Shown(list));
            }
        }

        [Fact]
        public void DoubleClickOpensAFolderAndTheFileMenuGoesBackOrExits()
        {
            using (var pf = Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                // A folder this account may not read does not open, and the list stays as it is.
                pf.LockedDir("Locked");
                Click(form, "mnuReset");
                // The pointer is moved onto the row first, so the click and the double-click land
                // on it.
                Xdo("mousemove " + Screen(list.ContentPanel, At(list, "Locked")));
                using (new OtherUser())
                {
                    LeftClick(list.ContentPanel, At(list, "Locked"));
                    // OnDoubleClick is invoked directly while the other account is in effect.
                    Call(list.ContentPanel, "OnDoubleClick", System.EventArgs.Empty);
                }
                // Eight rows: the seven earlier ones plus Locked, unchanged by the double-click.
                Assert.Equal(8, Shown(list).Length);

                // Two clicks 80 ms apart on Apps count as a double-click and open the folder.
                Xdo("mousemove " + Screen(list.ContentPanel, At(list, "Apps")) + " click --repeat 2 --delay 80 1");
                Assert.Equal(new[] { "inner.txt" }, Shown(list));
                // The footer then counts only the opened folder's contents.
                Assert.Equal("Folders 0, Files 1", list.Columns[0].FooterText);
                Click(form, "mnuReset");
                Assert.Equal(8, list.Items.Count);
                Click(form, "mnuExit");
                // Exit either disposes or hides the form.
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }
    
        [Fact]
        public void RightClickOnTheHeaderOpensTheColumnMenu()
        {
            using (Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                var menu = Get<ContextMenu>(form, "mnuColumns");
                // A right click on a row does not open the column menu; a right click on the Type
                // header does.
                Assert.False(ColumnMenuOpens(form, list.ContentPanel, At(list, "docs")));
                Assert.True(ColumnMenuOpens(form, list.ContentPanel, Header(list, "Type")));
                // Menu item 3 starts unchecked; clicking it shows Date Modified, and clicking item
                // 1 then removes Size.
                Assert.False(menu.MenuItems[3].Checked);
                Xdo("mousemove " + Screen(list.ContentPanel, At(list, "docs")));
                menu.MenuItems[3].PerformClick();
                menu.MenuItems[1].PerformClick();
                Assert.Equal(new[] { "Name", "Type", "Date Modified" }, Get<List<ListColumn>>(list, "displayOrder").Where(c => c.Visible).Select(c => c.HeaderText));
                // The row width is the sum of the visible column widths, here columns 0, 2 and 3.
                Assert.Equal(list.Columns[0].Width + list.Columns[2].Width + list.Columns[3].Width, Bounds(Item(list, "docs")).Width);
            }
        }
    
        static Point CheckBox(ListView list, string name)
        {
            Rectangle r = (Rectangle)Call(list, "ToPanel", Bounds(Item(list, name)));
            // 8 pixels in from the row's left edge and halfway down, the spot the test clicks as
            // the check box.
            return new Point(r.X + 2 + 6, r.Y + r.Height / 2);
        }

        static CheckState State(ListView list, string name) { return Get<CheckState>(Item(list, name), "checkState"); }

        [Fact]
        public void AppearanceMenusCheckBoxesStylesHighlightAndFading()
        {
            using (Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                Click(form, "mnuCheckBoxes");
                LeftClick(list.ContentPanel, CheckBox(list, "docs"));
                Assert.Equal(CheckState.Checked, State(list, "docs"));
                LeftClick(list.ContentPanel, CheckBox(list, "docs"));
                // Two clicks on the box go to Checked and back to Unchecked.
                Assert.Equal(CheckState.Unchecked, State(list, "docs"));

                Click(form, "mnuAllowSelCheck");
                Click(form, "menuItem10");
                LeftClick(list.ContentPanel, At(list, "docs"));
                LeftClick(list.ContentPanel, At(list, "Zeta"));
                LeftClick(list.ContentPanel, CheckBox(list, "Zeta"));
                // After the two menu changes, clicking the docs and Zeta rows and then Zeta's box
                // leaves both checked and Apps unchecked.
                Assert.Equal("Checked Checked Unchecked", string.Join(" ", new[] { "docs", "Zeta", "Apps" }.Select(n => State(list, n))));

                Click(form, "mnuXP");
                Click(form, "mnuThemed");
                Click(form, "menuItem5");
                Click(form, "mnuFadingOffice2007");
                Click(form, "menuItem21");
                // The five menu clicks above are checked together here, one property each.
                Assert.Equal(LidorSystems.IntegralUI.Style.VisualStyle.XP, list.VisualStyle);
                Assert.False(list.UseTheme || list.UseThemeForSubItems);
                Assert.Equal(ListItemHighlightType.TextOnly, list.ItemHighlightType);
                Assert.Equal(LidorSystems.IntegralUI.FadingEffect.Office2007, list.FadingEffect);
                Assert.Equal(LidorSystems.IntegralUI.FadingSpeed.VeryFast, list.FadingSpeed);
            }
        }

        [Fact]
        public void BehaviorMenusReorderColumnsEditLabelsDragRowsAndSelectAll()
        {
            using (Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                Click(form, "mnuAllowColReorder");
                Mouse(list.ContentPanel, "MouseDown", Header(list, "Type"));
                Mouse(list.ContentPanel, "MouseUp", Header(list, "Name"));
                // A press on the Type header and a release on Name moves Type to the front of the
                // display order.
                Assert.Equal(new[] { "Type", "Name", "Size" }, Get<List<ListColumn>>(list, "displayOrder").Where(c => c.Visible).Select(c => c.HeaderText));
                // The column collection itself keeps Type at index 2; only displayOrder changes.
                Assert.Equal("Type", list.Columns[2].HeaderText);

                Click(form, "mnuAllowEdit");
                LeftClick(list.ContentPanel, At(list, "docs"));
                // F2 on the selected row opens a TextBox editor inside ContentPanel.
                Call(list, "OnKeyDown", new KeyEventArgs(Keys.F2));
                var editor = list.ContentPanel.Controls.OfType<TextBox>().Single();
                Assert.Equal("docs", editor.Text);
                editor.Text = "papers";
                Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                // Enter commits the new text and removes the editor.
                Assert.Empty(list.ContentPanel.Controls.OfType<TextBox>());
                Assert.Contains("papers", Names(list));
                LeftClick(list.ContentPanel, At(list, "papers"));
                // A click on an already selected row, followed by a wait longer than the
                // double-click time, opens the editor again.
                Pump(SystemInformation.DoubleClickTime + 200);
                editor = list.ContentPanel.Controls.OfType<TextBox>().Single();
                Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                // Escape closes the editor, and the name stays papers.
                Assert.Contains("papers", Names(list));

                Click(form, "mnuDragDrop");
                // Turning drag-and-drop on sets Sorting to None, so the next drop is not re-sorted
                // away.
                Assert.Equal(SortOrder.None, list.Sorting);
                RealDrag(list.ContentPanel, At(list, "big.iso"), list.ContentPanel, At(list, "Apps"));
                // Dropping big.iso on Apps puts it at the top, ahead of Apps.
                Assert.Equal(new[] { "big.iso", "Apps" }, Shown(list).Take(2));

                Click(form, "menuItem12");
                // After menuItem12, Select All is enabled and then selects every item.
                Assert.True(Get<MenuItem>(form, "mnuSelectAll").Enabled);
                Click(form, "mnuSelectAll");
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.True(i.Selected));
            }
        }

        [Fact]
        public void ShowEncodingRebuildsTheListWithMarkupShownAsText()
        {
            using (var pf = Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                Click(form, "mnuShowGroups");
                Click(form, "mnuEncoding");
                // With encoding on, the name cell carries the name, Apps' own folder and file
                // counts, and the type, each on its own line.
                Assert.Equal("Apps\nFolders 0, Files 1\nFile Folder", Item(list, "Apps").SubItems[0].UnFormattedText);
                Assert.Equal("Apps\nFolders 0, Files 1\nFile Folder", Get<string>(Item(list, "Apps"), "RowText"));
                Assert.Equal("Name\nShows the folder or file name", Get<string>(list.Columns[0], "HeaderDisplay"));
                // The encoded footer puts a space before the comma; the size footer is unchanged.
                Assert.Equal("Folders 4 , Files 4", Get<string>(list.Columns[0], "FooterDisplay"));
                Assert.Equal("1577 KB", Get<string>(list.Columns[1], "FooterDisplay"));
                // Encoding also switches the list to the large image list, and the grouping from
                // before stays.
                Assert.Same(Get<ImageList>(form, "largeImages"), list.ImageList);
                Assert.Equal(new[] { "A:Apps,a.txt", "B:big.iso", "D:docs", "E:empty", "N:notes.md", "Z:Zeta" }, Groups(list));

                Click(form, "mnuEncoding");
                // A second click turns encoding off: plain names and the plain footer again.
                Assert.Equal("Apps", Item(list, "Apps").SubItems[0].UnFormattedText);
                Assert.Equal("Folders 4, Files 4", Get<string>(list.Columns[0], "FooterDisplay"));

                // A folder this account may not read is listed without its counts.
                pf.LockedDir("Locked");
                using (new OtherUser())
                    Click(form, "mnuEncoding");
                // Read under the other account, the unreadable folder keeps only its name and
                // type.
                Assert.Equal("Locked\nFile Folder", Item(list, "Locked").SubItems[0].UnFormattedText);
                Assert.Equal("Locked\nFile Folder", Get<string>(Item(list, "Locked"), "RowText"));
            }
        }
    }
}
