using System.Linq;
using System.Windows.Forms;
using LidorSystems.IntegralUI.Lists;
using Xunit;
using static Demos.Tests.Ui;
using ListBox = LidorSystems.IntegralUI.Lists.ListBox;

namespace Demos.Tests
{
    /// <summary>001: the drag-and-drop demo, through its Form1 as its Main creates it.</summary>
    public class DragDropDemoTests
    {
        static string[] Texts(ListBox list) { return list.Items.Cast<ListBoxItem>().Select(i => i.Text).ToArray(); }

        [Fact]
        public void StartShowsTheSourceItemsTheTextBoxesAndTheInfo()
        {
            using (var form = Show(new IULB_DragDrop.Form1()))
            {
                var source = Get<ListBox>(form, "sampleList");
                Assert.Equal(Enumerable.Range(1, 50).Select(i => "Item " + i), Texts(source));
                var target = Get<Panel>(form, "targetPanel");
                Assert.Equal(3, target.Controls.OfType<TextBox>().Count());
                Assert.Equal(new[] { "Text 0", "Text 1", "Text 2" }, target.Controls.OfType<Label>().Select(l => l.Text));
                Assert.StartsWith("IntegralUI ListBox comes with", Get<Label>(form, "info").Text);
            }
        }
    }
}
