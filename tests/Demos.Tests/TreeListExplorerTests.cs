using System.Linq;
using LidorSystems.IntegralUI.Lists;
using Xunit;
using static Demos.Tests.Ui;

namespace Demos.Tests
{
    /// <summary>003: the folder explorer on a tree list view, through its Form1 as its Main creates it.</summary>
    public class TreeListExplorerTests
    {
        /// <summary>Folders Apps (holding Tools, with one file, and two files of 2 KB and 3 KB) and Docs; files of 1 KB and 5 KB.</summary>
        static ProgramFiles Folder()
        {
            var pf = new ProgramFiles();
            pf.Dir("Apps/Tools");
            pf.Dir("Docs");
            pf.File("Apps/Tools/t.bin", 10);
            pf.File("Apps/a.bin", 2048);
            pf.File("Apps/b.bin", 3072);
            pf.File("one.txt", 1024);
            pf.File("five.txt", 5 * 1024);
            return pf;
        }

        static string[] Names(System.Collections.IEnumerable nodes)
        {
            return nodes.Cast<TreeListViewNode>().Select(n => n.SubItems[0].Content.Length > 0 ? n.SubItems[0].Content : Get<string>(n, "text")).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void StartListsFoldersAndFilesWithTheFooters()
        {
            using (Folder())
            using (var form = Show(new IntegralUITreeListExplorer.Form1()))
            {
                var tree = Get<TreeListView>(form, "treeListView1");
                Assert.Equal(new[] { "Apps", "Docs", "five.txt", "one.txt" }, Names(tree.Nodes));
                Assert.Equal("Folders 2, Files 2", tree.Columns[0].FooterContent);
                Assert.Equal("6", tree.Columns[1].FooterText);
            }
        }
    }
}
