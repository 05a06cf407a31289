using System.Linq;
using LidorSystems.IntegralUI.Lists;
using Xunit;
using static Demos.Tests.Ui;

namespace Demos.Tests
{
    /// <summary>002: the folder explorer on a list view, through its Form1 as its Main creates it.</summary>
    public class ListViewExplorerTests
    {
        /// <summary>Folders Apps (holding one file), docs, Zeta; files of 0 bytes, 100 bytes, 40 KB and 1.5 MB.</summary>
        static ProgramFiles Folder()
        {
            var pf = new ProgramFiles();
            System.IO.File.WriteAllText(System.IO.Path.Combine(pf.Dir("Apps"), "inner.txt"), "x");
            pf.Dir("docs");
            pf.Dir("Zeta");
            pf.File("empty", 0);
            pf.File("notes.md", 100);
            pf.File("a.txt", 40 * 1024);
            pf.File("big.iso", 1536 * 1024);
            return pf;
        }

        static string[] Names(ListView list) { return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text).ToArray(); }

        [Fact]
        public void StartListsFoldersThenFilesWithTheFooters()
        {
            using (Folder())
            using (var form = Show(new IntegralUIListViewExplorer.Form1()))
            {
                var list = Get<ListView>(form, "listView1");
                Assert.Equal(new[] { "Apps", "docs", "Zeta", "a.txt", "big.iso", "empty", "notes.md" }, Names(list));
                Assert.Equal("Folders 3, Files 4", list.Columns[0].FooterText);
                Assert.Equal("1577 KB", list.Columns[1].FooterText);
                Assert.Equal(new[] { true, true, true, false, false, false }, list.Columns.Cast<ListViewColumn>().Select(c => c.Visible));
            }
        }
    }
}
