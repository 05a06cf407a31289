/*
 * Drives the drag-and-drop demo's form end to end: each test shows a fresh Form1, finds its
 * controls by name through Get, changes options by ticking radio buttons and check boxes, and then
 * acts on the source list. It uses clicks, RealDrag gestures, or single DragOver and DragDrop
 * calls. The small helpers turn an item's text into its row bounds and then into a ContentPanel
 * point, so every gesture aims at a named row rather than a fixed pixel. Assertions read back item
 * texts, selections, text-box contents and the drop marker after each step, so later steps depend
 * on the list order the earlier steps left.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Collections;
using LidorSystems.IntegralUI.Lists;
using Xunit;
using static Demos.Tests.Ui;
using ListBox = LidorSystems.IntegralUI.Lists.ListBox;

namespace Demos.Tests
{
    /// <summary>001: the drag-and-drop demo, through its Form1 as its Main creates it.</summary>
    public class DragDropDemoTests
    {
        /// <summary>
        /// Casts every element to ListBoxItem, so a collection holding anything else throws; it
        /// serves both Items and SelectedItems and keeps the collection's order.
        /// </summary>
        static string[] Texts(System.Collections.IEnumerable items) { return items.Cast<ListBoxItem>().Select(i => i.Text).ToArray(); }

        /// <summary>
        /// Takes the first item with exactly that text; First throws InvalidOperationException when
        /// none matches, so a missing row fails the test at once, and a copied duplicate resolves
        /// to the earlier row.
        /// </summary>
        static ListBoxItem Item(ListBox list, string text) { return list.Items.Cast<ListBoxItem>().First(i => i.Text == text); }

        /// <summary>A point on an item's row in ContentPanel coordinates: its upper or lower quarter.</summary>
        static Point At(ListBox list, string text, bool lower = false)
        {
            Rectangle r = Get<Rectangle>(Item(list, text), "bounds");
            // X is 20 pixels into the row; Y sits a quarter or three quarters down, so a row at Y
            // 40 with Height 20 gives Y 45, or Y 55 when lower is true. The lower quarter is what
            // makes a drop land after the row in the reorder and drop-marker checks.
            return new Point(r.X + 20, r.Y + (lower ? r.Height * 3 / 4 : r.Height / 4));
        }

        /// <summary>
        /// A left click in the upper quarter of the named row.
        /// </summary>
        static void ClickItem(ListBox list, string text) { LeftClick(list.ContentPanel, At(list, text)); }

        /// <summary>
        /// The i-th TextBox among targetPanel's controls, in Controls order; ElementAt throws when
        /// the panel holds fewer, as when a list is the chosen target.
        /// </summary>
        static TextBox Box(Form form, int i) { return Get<Panel>(form, "targetPanel").Controls.OfType<TextBox>().ElementAt(i); }

        /// <summary>
        /// Setting Checked raises CheckedChanged on the form's radio; Pump follows so the form's
        /// reaction is in place before the next step.
        /// </summary>
        static void Check(Form form, string radio) { Get<RadioButton>(form, radio).Checked = true; Pump(50); }

        [Fact]
        public void StartShowsTheSourceItemsTheTextBoxesAndTheInfo()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var source = Get<ListBox>(form, "sampleList");
                // The source starts as Item 1 through Item 50 in order, which every later test
                // relies on when it names rows.
                Assert.Equal(Enumerable.Range(1, 50).Select(i => "Item " + i), Texts(source.Items));
                var target = Get<Panel>(form, "targetPanel");
                Assert.Equal(3, target.Controls.OfType<TextBox>().Count());
                Assert.Equal(new[] { "Text 0", "Text 1", "Text 2" }, target.Controls.OfType<Label>().Select(l => l.Text));
                Assert.StartsWith("IntegralUI ListBox comes with", Get<Label>(form, "info").Text);
            }
        }

        [Fact]
        public void SelectionModesSelectAsClicked()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var list = Get<ListBox>(form, "sampleList");
                // Keeps the SelectedItems collection from the start; the last assertion checks
                // that switching modes never replaced it, so this one reference sees every change.
                var selected = list.SelectedItems;
                Check(form, "radioSelNone");
                ClickItem(list, "Item 3");
                // With no selection mode a click selects nothing.
                Assert.Empty(selected);

                Check(form, "radioSelOne");
                ClickItem(list, "Item 3");
                ClickItem(list, "Item 5");
                // In single mode the second click replaces the first.
                Assert.Equal(new[] { "Item 5" }, Texts(selected));
                Assert.Equal("Item 5", list.SelectedItem.Text);

                Check(form, "radioSelMultiSimple");
                ClickItem(list, "Item 3");
                ClickItem(list, "Item 1");
                ClickItem(list, "Item 3");
                // Simple multi mode keeps Item 5 from before and toggles on each click: 3 on, 1
                // on, 3 off, leaving Item 1 and Item 5 in list order.
                Assert.Equal(new[] { "Item 1", "Item 5" }, Texts(selected));

                Check(form, "radioSelMultiExtended");
                ClickItem(list, "Item 2");
                // In extended mode a plain click clears the rest and selects only Item 2.
                Assert.Equal(new[] { "Item 2" }, Texts(selected));
                // The command string moves the pointer onto Item 4 and clicks with Ctrl held,
                // which adds to the selection instead of replacing it.
                Xdo("mousemove " + Screen(list.ContentPanel, At(list, "Item 4")) + " keydown ctrl click 1 keyup ctrl");
                Assert.Equal(new[] { "Item 2", "Item 4" }, Texts(selected));
                Xdo("mousemove " + Screen(list.ContentPanel, At(list, "Item 6")) + " keydown shift click 1 keyup shift");
                // A Shift click on Item 6 selects the range from the last clicked Item 4 and drops
                // Item 2.
                Assert.Equal(new[] { "Item 4", "Item 5", "Item 6" }, Texts(selected));
                Assert.Same(selected, list.SelectedItems);
            }
        }
    
        [Fact]
        public void AllowDragAllowDropAndTheDropMarker()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var list = Get<ListBox>(form, "sampleList");
                Get<CheckBox>(form, "checkAllowDrag").Checked = false;
                RealDrag(list.ContentPanel, At(list, "Item 3"), Box(form, 0), new Point(10, 5));
                // With dragging off, the drag to the first text box leaves it empty.
                Assert.Equal("", Box(form, 0).Text);

                Get<CheckBox>(form, "checkAllowDrag").Checked = true;
                Get<CheckBox>(form, "checkAllowDrop").Checked = false;
                RealDrag(list.ContentPanel, At(list, "Item 1"), list.ContentPanel, At(list, "Item 5", true));
                // With dropping off, a drag within the list does not reorder, so Item 1 stays
                // first.
                Assert.Equal("Item 1", list.Items[0].Text);

                Get<CheckBox>(form, "checkAllowDrop").Checked = true;
                // A payload of the first item, sent straight as a DragOver to the lower quarter of
                // Item 5's row.
                var payload = new ObjectCollection();
                payload.Add(list.Items[0]);
                Drag(list.ContentPanel, "DragOver", payload, At(list, "Item 5", true));
                Rectangle row = Get<Rectangle>(Item(list, "Item 5"), "bounds");
                // With the marker on, its top edge sits on the bottom of Item 5's row, where an
                // after-the-row drop goes.
                Assert.Equal(row.Bottom, Get<Rectangle>(list, "dropMarker").Top);
                Get<CheckBox>(form, "checkDropMarker").Checked = false;
                Drag(list.ContentPanel, "DragOver", payload, At(list, "Item 5", true));
                // With the marker off, the same DragOver leaves the marker rectangle empty.
                Assert.Equal(Rectangle.Empty, Get<Rectangle>(list, "dropMarker"));
            }
        }

        [Fact]
        public void PredefinedDragMovesOrCopiesAnObjectCollection()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var list = Get<ListBox>(form, "sampleList");
                // Counts ItemDrag; the predefined mode moves items without raising it, so the
                // count must stay 0.
                int itemDrags = 0;
                list.ItemDrag += delegate { itemDrags++; };
                RealDrag(list.ContentPanel, At(list, "Item 3"), Box(form, 0), new Point(10, 5));
                Assert.Equal("Item 3", Box(form, 0).Text);
                // A drag onto the text box moves the item: the box shows its text and the list
                // loses it.
                Assert.DoesNotContain("Item 3", Texts(list.Items));
                var payload = new ObjectCollection();
                payload.Add(Item(list, "Item 5"));
                // A DragDrop with Ctrl held reports Copy, appends Item 5 after a comma and leaves
                // Item 5 in the list.
                Assert.Equal(DragDropEffects.Copy, Drag(Box(form, 0), "DragDrop", payload, new Point(10, 5), ctrl: true).Effect);
                Assert.Equal("Item 3, Item 5", Box(form, 0).Text);
                Assert.Contains("Item 5", Texts(list.Items));
                Assert.Equal(0, itemDrags);

                // Reordering in the source: the lower half of a row drops after it.
                RealDrag(list.ContentPanel, At(list, "Item 1"), list.ContentPanel, At(list, "Item 4", true));
                // Item 3 is already gone, so the list was Item 1, Item 2, Item 4, Item 5; dropping
                // Item 1 on Item 4's lower quarter places it after Item 4.
                Assert.Equal(new[] { "Item 2", "Item 4", "Item 1", "Item 5" }, Texts(list.Items).Take(4));
                payload = new ObjectCollection();
                payload.Add(Item(list, "Item 6"));
                // Without Ctrl a DragOver inside the list offers Move.
                Assert.Equal(DragDropEffects.Move, Drag(list.ContentPanel, "DragOver", payload, At(list, "Item 2")).Effect);
                // With Ctrl the drop copies Item 6 before Item 2, since the point is in the row's
                // upper quarter; the original Item 6 stays, so the text now appears twice.
                Assert.Equal(DragDropEffects.Copy, Drag(list.ContentPanel, "DragDrop", payload, At(list, "Item 2"), ctrl: true).Effect);
                Assert.Equal(new[] { "Item 6", "Item 2", "Item 4" }, Texts(list.Items).Take(3));
                Assert.Equal(new[] { "Item 6", "Item 6" }, Texts(list.Items).Where(t => t == "Item 6"));

                Check(form, "radioStandardList");
                // Picking the standard list target puts a System.Windows.Forms.ListBox in the
                // panel; Single fails unless there is exactly one.
                var standard = Get<Panel>(form, "targetPanel").Controls.OfType<System.Windows.Forms.ListBox>().Single();
                RealDrag(list.ContentPanel, At(list, "Item 7"), standard, new Point(20, 3));
                // A drop near the top of the standard list inserts Item 7, as a plain string,
                // above Target Item 1.
                Assert.Equal(new object[] { "Item 7", "Target Item 1" }, standard.Items.Cast<object>().Take(2));
            }
        }
    
        [Fact]
        public void CustomDragGoesThroughTheFormsHandlers()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var list = Get<ListBox>(form, "sampleList");
                Check(form, "radioCustom");
                RealDrag(list.ContentPanel, At(list, "Item 3"), Box(form, 0), new Point(10, 5));
                // In custom mode the form's own handlers do the drop, and a drag to the text box
                // still moves the item.
                Assert.Equal("Item 3", Box(form, 0).Text);
                Assert.DoesNotContain("Item 3", Texts(list.Items));

                Check(form, "radioSelMultiExtended");
                ClickItem(list, "Item 1");
                Xdo("mousemove " + Screen(list.ContentPanel, At(list, "Item 2")) + " keydown ctrl click 1 keyup ctrl");
                // Extended selection of Item 1 and Item 2, then one drag from Item 1 carries both.
                RealDrag(list.ContentPanel, At(list, "Item 1"), Box(form, 1), new Point(10, 5));
                Assert.Equal("Item 1, Item 2", Box(form, 1).Text);
                // Both left the source, and Item 3 went earlier, so Item 4 is first.
                Assert.Equal("Item 4", list.Items[0].Text);

                // List targets take drops on odd rows only; a same-list move lands where it was dropped.
                Check(form, "radioIntegralUIList");
                var target = Get<ListBox>(form, "ctrlList");
                RealDrag(list.ContentPanel, At(list, "Item 4"), target.ContentPanel, At(target, "Target Item 3"));
                // Target Item 3 is the third row, at index 2, so the drop is refused and the count
                // stays 50.
                Assert.Equal(50, target.Items.Count);
                RealDrag(list.ContentPanel, At(list, "Item 4"), target.ContentPanel, At(target, "Target Item 2"));
                // Target Item 2 is at index 1, and Item 4 is inserted before it.
                Assert.Equal(new[] { "Target Item 1", "Item 4", "Target Item 2" }, Texts(target.Items).Take(3));
                ClickItem(list, "Item 5");
                // Item 4 left the source, which now begins Item 5, Item 6, Item 7, Item 8;
                // dropping the selected Item 5 on Item 8's upper quarter places it just before
                // Item 8.
                Drag(list.ContentPanel, "DragDrop", list.SelectedItems, At(list, "Item 8"));
                Assert.Equal(new[] { "Item 6", "Item 7", "Item 5", "Item 8" }, Texts(list.Items).Take(4));
                // A same-list move with no row under the pointer sends the item to the end.
                var e = new DragEventArgs(new DataObject(list.SelectedItems), 0, 0, 0, DragDropEffects.All, DragDropEffects.Move);
                // The args carry point 0,0, outside every row, and go straight to the form's
                // handler with no pointer gesture.
                Call(form, "OnIntegralUIList_DragDrop", list, e);
                Assert.Equal("Item 5", list.Items[list.Items.Count - 1].Text);
                // Two items, from above and below the drop row, keep their order.
                ClickItem(list, "Item 6");
                Xdo("mousemove " + Screen(list.ContentPanel, At(list, "Item 11")) + " keydown ctrl click 1 keyup ctrl");
                // Item 6 lies above Item 9 and Item 11 below it; both are inserted before Item 9
                // in list order, giving Item 6, Item 11, Item 9.
                Drag(list.ContentPanel, "DragDrop", list.SelectedItems, At(list, "Item 9"));
                Assert.Equal(new[] { "Item 7", "Item 8", "Item 6", "Item 11", "Item 9", "Item 10", "Item 12" }, Texts(list.Items).Take(7));
            }
        }

        [Fact]
        public void ChoosingTheTargetAgainKeepsOneListAndOneSetOfHandlers()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var list = Get<ListBox>(form, "sampleList");
                var target = Get<ListBox>(form, "ctrlList");
                Check(form, "radioIntegralUIList");
                Check(form, "radioStandardList");
                // Switching from the IntegralUI list to the standard list swaps the panel's first
                // control for a standard ListBox.
                Assert.IsType<System.Windows.Forms.ListBox>(Get<Panel>(form, "targetPanel").Controls[0]);
                Check(form, "radioTextControl");
                Check(form, "radioIntegralUIList");
                // Coming back through the text control brings back the same ctrlList instance as
                // the panel's only control, with its 50 rows intact.
                Assert.Same(target, Get<Panel>(form, "targetPanel").Controls.Cast<Control>().Single());
                Assert.Equal(50, target.Items.Count);

                Check(form, "radioCustom");
                Check(form, "radioSelMultiSimple");
                ClickItem(list, "Item 1");
                ClickItem(list, "Item 2");
                // A drop on Target Item 2 puts the two selected items before it, in source order.
                Drag(target.ContentPanel, "DragDrop", list.SelectedItems, At(target, "Target Item 2"));
                Assert.Equal(new[] { "Target Item 1", "Item 1", "Item 2", "Target Item 2" }, Texts(target.Items).Take(4));
                // 52 and 48 show that each item was added to the target once and removed from the
                // source once; the source selection ends empty.
                Assert.Equal(52, target.Items.Count);
                Assert.Equal(48, list.Items.Count);
                Assert.Empty(list.SelectedItems);
            }
        }

        [Fact]
        public void ResetRestoresTheListTheOptionsAndTheTarget()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var list = Get<ListBox>(form, "sampleList");
                Get<CheckBox>(form, "checkAllowDrag").Checked = false;
                Get<CheckBox>(form, "checkDropMarker").Checked = false;
                Check(form, "radioSelMultiSimple");
                Check(form, "radioCustom");
                Check(form, "radioIntegralUIList");
                // Changes every option the reset covers, and removes the first item, before
                // pressing reset.
                list.Items[0].Remove();
                Get<Button>(form, "btnReset").PerformClick();
                Pump(50);
                // After reset the list holds Item 1 to Item 50 again, so the removed item is back.
                Assert.Equal(Enumerable.Range(1, 50).Select(i => "Item " + i), Texts(list.Items));
                Assert.True(list.AllowDrag && list.AllowDrop && list.ShowDropMarker);
                Assert.Equal(SelectionMode.One, list.SelectionMode);
                Assert.Equal(LidorSystems.IntegralUI.DragDropMode.Predefined, list.DragDropMode);
                Assert.True(Get<RadioButton>(form, "radioTextControl").Checked);
                Assert.Equal(3, Get<Panel>(form, "targetPanel").Controls.OfType<TextBox>().Count());
            }
        }
    }
}
