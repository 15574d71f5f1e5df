using System.IO;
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
            Assert.Equal(1, m_nRefreshes);

            Open("menuAttributes", new[] { "a.txt" }, dlg => { bShownReadOnly = Find<CheckBox>(dlg, "chkboxReadOnly").Checked; Check(dlg, "chkboxReadOnly", false); Click(dlg, "btnYes"); });

            Assert.True(bShownReadOnly);
            Assert.False(IsReadOnly("a.txt"));
            Assert.Equal(2, m_nRefreshes);

            Open("menuAttributes", new[] { "a.txt" }, dlg => Click(dlg, "btnYes"));

            Assert.Equal(2, m_nRefreshes);
        }

        [Fact]
        public void CancelChangesNothing_SubfoldersIncludesTheContents_NoLeavesAnItem_AllAppliesToEveryPendingItem()
        {
            string strSkipped = null;

            Open("menuAttributes", new[] { "a.txt", "b.txt" }, dlg => { Check(dlg, "chkboxReadOnly"); Click(dlg, "btnCancel"); });

            Assert.False(IsReadOnly("a.txt") || IsReadOnly("b.txt"));
            Assert.Equal(0, m_nRefreshes);

            File.WriteAllText(PathOf("c.txt"), "third file");
            m_cSysListView.LVRefresh();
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
