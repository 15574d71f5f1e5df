/*
 * Drives the date/time dialog from the main window's menu against files whose modified time is
 * first set to a fixed value. One test sets new modified and access times and checks them on disk
 * and in the list. A theory checks the hour-shift and even-seconds options, and the last test
 * covers Cancel, subfolders, No and All on several items.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace WinFileM.Tests
{
    public class DateTimeTests : WindowTest
    {
        private static readonly DateTime m_dtBefore = new DateTime(2020, 2, 3, 10, 15, 2);
        private static readonly string[] m_strNames = { "a.txt", "b.txt", "c.txt", Path.Combine("sub", "inner.txt"), Path.Combine("sub", "deeper", "deepest.txt") };

        /// <summary>
        /// c.txt is created and every name in m_strNames, including the two inside sub, gets the
        /// same time. The list is then reloaded so the dialog sees those times.
        /// </summary>
        public DateTimeTests()
        {
            File.WriteAllText(PathOf("c.txt"), "third file");
            foreach (string strName in m_strNames)
            {
                File.SetLastWriteTime(PathOf(strName), m_dtBefore);
            }
            m_cSysListView.LVRefresh();
        }

        [Fact]
        public void NewModifiedAndAccessedTimes_FromMainWindow_AreWrittenAndListed()
        {
            DateTime dtShown = DateTime.MinValue;

            Open("menuDateTime", new[] { "a.txt" }, dlg =>
            {
                dtShown = Find<DateTimePicker>(dlg, "dateModified").Value;
                Find<DateTimePicker>(dlg, "dateModified").Value = new DateTime(2019, 5, 6);
                // Only the time of day of the time picker is used, so its date of 1 January 2000
                // does not appear in the result: 2019-05-06 plus 07:08:09 gives 2019-05-06
                // 07:08:09.
                Find<DateTimePicker>(dlg, "timeModified").Value = new DateTime(2000, 1, 1, 7, 8, 9);
                Find<DateTimePicker>(dlg, "dateAccessed").Value = new DateTime(2018, 1, 2);
                Find<DateTimePicker>(dlg, "timeAccessed").Value = new DateTime(2000, 1, 1, 3, 4, 5);
                Click(dlg, "btnYes");
            });

            Assert.Equal(m_dtBefore.Date, dtShown.Date);
            Assert.Equal(new DateTime(2019, 5, 6, 7, 8, 9), File.GetLastWriteTime(PathOf("a.txt")));
            Assert.Equal(new DateTime(2018, 1, 2, 3, 4, 5), File.GetLastAccessTime(PathOf("a.txt")));
            // The Modified column must begin with the new date in the list's own date format.
            Assert.StartsWith(new DateTime(2019, 5, 6).ToString(m_cSysListView.strDateCustomFormat) + " ", ListDate("a.txt"));
        }

        [Theory]
        [InlineData("radioButton1", "10:15:02", "11:15:02")]
        [InlineData("radioButton2", "10:15:02.4", "09:15:03")]
        [InlineData("chkboxSeconds", "10:15:03", "10:15:04")]
        [InlineData("chkboxSeconds", "10:15:02", "10:15:02")]
        public void HourShiftAndEvenSeconds_MoveTheItemsOwnModifiedTimeRoundedUpToAWholeSecond(string strOption, string strBefore, string strAfter)
        {
            File.SetLastWriteTime(PathOf("a.txt"), DateTime.Parse("2020-02-03 " + strBefore, CultureInfo.InvariantCulture));

            Open("menuDateTime", new[] { "a.txt" }, dlg => { Check(dlg, strOption); Click(dlg, "btnYes"); });

            Assert.Equal(DateTime.Parse("2020-02-03 " + strAfter, CultureInfo.InvariantCulture), File.GetLastWriteTime(PathOf("a.txt")));
        }

        [Fact]
        public void CancelChangesNothing_SubfoldersIncludesTheContents_NoLeavesAnItem_AllAppliesToEveryPendingItem()
        {
            string strSkipped = null;

            Open("menuDateTime", new[] { "a.txt", "b.txt" }, dlg => { Check(dlg, "radioButton1"); Click(dlg, "btnCancel"); });

            Assert.Equal(m_dtBefore, File.GetLastWriteTime(PathOf("a.txt")));
            Assert.Equal(m_dtBefore, File.GetLastWriteTime(PathOf("b.txt")));

            Open("menuDateTime", new[] { "sub", "a.txt", "b.txt", "c.txt" },
                dlg => { Check(dlg, "radioButton1"); Check(dlg, "chkboxSubdirectories"); Click(dlg, "btnYes"); },
                dlg => { strSkipped = Find<Label>(dlg, "lblFile").Text; Click(dlg, "btnNo"); },
                dlg => Click(dlg, "btnAll"));

            foreach (string strName in m_strNames)
            {
                // Every file except the skipped one, including both files inside sub, must be
                // exactly one hour later than before.
                Assert.Equal(strName == strSkipped ? m_dtBefore : m_dtBefore.AddHours(1), File.GetLastWriteTime(PathOf(strName)));
            }
        }
    }
}
