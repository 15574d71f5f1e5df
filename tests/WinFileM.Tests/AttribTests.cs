/*
 * Drives the attributes dialog from the main window's menu through WindowTest.Open. It checks that
 * ticking and unticking read-only changes the file, and that a refresh is raised only when
 * something actually changed. Other tests cover a subfolder that cannot be listed, and cover how
 * Cancel, the subfolder option, No and All act on several selected items.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace WinFileM.Tests
{
    public class AttribTests : WindowTest
    {
        [Fact]
        public void ReadOnlyTickedThenUnticked_FromMainWindow_ChangesTheFileAndReloadsOnlyAfterAChange()
        {
            bool bShownReadOnly = true;

            Open("menuAttributes", new[] { "a.txt" }, dlg => { bShownReadOnly = Find<CheckBox>(dlg, "chkboxReadOnly").Checked; Check(dlg, "chkboxReadOnly"); Click(dlg, "btnYes"); });

            Assert.False(bShownReadOnly);
            Assert.True(IsReadOnly("a.txt"));
            // Exactly one refresh follows the first change; the next two Opens check that
            // unticking raises a second refresh and that Yes with nothing changed raises none.
            Assert.Equal(1, m_nRefreshes);

            Open("menuAttributes", new[] { "a.txt" }, dlg => { bShownReadOnly = Find<CheckBox>(dlg, "chkboxReadOnly").Checked; Check(dlg, "chkboxReadOnly", false); Click(dlg, "btnYes"); });

            Assert.True(bShownReadOnly);
            Assert.False(IsReadOnly("a.txt"));
            Assert.Equal(2, m_nRefreshes);

            Open("menuAttributes", new[] { "a.txt" }, dlg => Click(dlg, "btnYes"));

            Assert.Equal(2, m_nRefreshes);
        }

        /// <summary>
        /// libc is called directly so that the folder name reaches the file system as the raw
        /// Latin-1 bytes given, with no conversion by .NET.
        /// </summary>
        [DllImport("libc")]
        private static extern int mkdir(byte[] bPath, int nMode);

        [DllImport("libc")]
        private static extern int rmdir(byte[] bPath);

        [Fact]
        public void SubfoldersWithAFolderThatCannotBeListed_StillChangeTheRest()
        {
            // a folder named in Latin-1, as copied from an old disk, can't be listed under Mono (root reads any folder)
            byte[] bPath = Encoding.GetEncoding("iso-8859-1").GetBytes(PathOf("sub") + "/M\u00fcller\0");
            // The mode 0x1ff is 0777 in octal. The path ends in a NUL byte because libc reads it
            // as a C string.
            Assert.Equal(0, mkdir(bPath, 0x1ff));

            Open("menuAttributes", new[] { "sub" }, dlg => { Check(dlg, "chkboxReadOnly"); Check(dlg, "chkboxSubdirectories"); Click(dlg, "btnYes"); });

            // The folder is removed before the asserts, so it is gone whether or not they pass.
            rmdir(bPath);
            Assert.True(IsReadOnly("sub") && IsReadOnly(Path.Combine("sub", "inner.txt")));
        }

        [Fact]
        public void CancelChangesNothing_SubfoldersIncludesTheContents_NoLeavesAnItem_AllAppliesToEveryPendingItem()
        {
            string strSkipped = null;

            Open("menuAttributes", new[] { "a.txt", "b.txt" }, dlg => { Check(dlg, "chkboxReadOnly"); Click(dlg, "btnCancel"); });

            Assert.False(IsReadOnly("a.txt") || IsReadOnly("b.txt"));
            Assert.Equal(0, m_nRefreshes);

            File.WriteAllText(PathOf("c.txt"), "third file");
            // The list is reloaded so that the new c.txt exists as an item and can be selected.
            m_cSysListView.LVRefresh();
            // The dialogs can come in any order, so the label of the second dialog records which
            // item No skipped. The third answer's All then has to cover every item still pending.
            Open("menuAttributes", new[] { "sub", "a.txt", "b.txt", "c.txt" },
                dlg => { Check(dlg, "chkboxReadOnly"); Check(dlg, "chkboxSubdirectories"); Click(dlg, "btnYes"); },
                dlg => { strSkipped = Find<Label>(dlg, "lblFile").Text; Click(dlg, "btnNo"); },
                dlg => { Check(dlg, "chkboxReadOnly"); Click(dlg, "btnAll"); });

            Assert.False(IsReadOnly(strSkipped));
            foreach (string strName in new[] { "a.txt", "b.txt", "c.txt", "sub", Path.Combine("sub", "inner.txt"), Path.Combine("sub", "deeper", "deepest.txt") })
            {
                Assert.True(strName == strSkipped || IsReadOnly(strName), strName);
            }
        }
    }
}
