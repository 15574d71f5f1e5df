/*
 * Gives each window test a fresh temporary folder holding a.txt, b.txt, sub/inner.txt and
 * sub/deeper/deepest.txt, opens the main window on it, and counts refresh requests. Open selects
 * items, clicks a menu entry and answers each modal dialog from a queue of actions. It fails if an
 * answer is left unused or if a dialog appears with no answer left. Dispose closes the window and
 * removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinFileM.Tests
{
    /// <summary>
    /// Starts the main window on a folder of its own and answers the dialogs that its menu opens
    /// </summary>
    public abstract class WindowTest : IDisposable
    {
        protected readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "WinFileMTests" + Guid.NewGuid().ToString("N"));
        protected readonly WinFileM m_WinFileM;
        protected readonly cSysListView m_cSysListView;
        /// <summary>
        /// Counts how often the list raises its refresh event; it is incremented next to the main
        /// window's own handler, so a count of one means one reload.
        /// </summary>
        protected int m_nRefreshes;

        protected WindowTest()
        {
            Directory.CreateDirectory(m_strDirectory);
            File.WriteAllText(Path.Combine(m_strDirectory, "a.txt"), "first file, not a whole block");
            File.WriteAllText(Path.Combine(m_strDirectory, "b.txt"), "second file");
            Directory.CreateDirectory(Path.Combine(m_strDirectory, "sub", "deeper"));
            File.WriteAllText(Path.Combine(m_strDirectory, "sub", "inner.txt"), "inner");
            File.WriteAllText(Path.Combine(m_strDirectory, "sub", "deeper", "deepest.txt"), "deepest");
            m_WinFileM = new WinFileM(m_strDirectory);
            m_WinFileM.Show();
            // One DoEvents call lets the shown window finish its first layout and painting before
            // the test continues.
            Application.DoEvents();
            m_cSysListView = (cSysListView)m_WinFileM.Controls.Find("m_cSysListView", true)[0];
            m_cSysListView.OnRefreshNeeded += () => m_nRefreshes++;
        }

        public virtual void Dispose()
        {
            m_WinFileM.Close();
            foreach (string str in Directory.GetFileSystemEntries(m_strDirectory, "*", SearchOption.AllDirectories))
            {
                // Read-only attributes set by a test are cleared first, so that the recursive
                // delete is not blocked by them.
                File.SetAttributes(str, FileAttributes.Normal);
            }
            Directory.Delete(m_strDirectory, true);
        }

        protected string PathOf(string strName)
        {
            return Path.Combine(m_strDirectory, strName);
        }

        /// <summary>
        /// Selects the named items in the list, clicks the menu item and answers each dialog
        /// that opens with the next answer
        /// </summary>
        protected void Open(string strMenu, string[] strNames, params Action<Form>[] answers)
        {
            foreach (ListViewItem lvi in m_cSysListView.Items)
            {
                // Items are selected by their exact Name text, and every other item is deselected.
                lvi.Selected = strNames.Contains(lvi.Text);
            }
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            bool bUnexpected = false;
            Form dlgAnswered = null;
            // A WinForms timer ticks on the UI thread, and the modal dialog's own message loop
            // keeps it ticking while PerformClick below is blocked.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f != dlgAnswered);
                if (dlg == null)
                {
                    return;
                }
                // the same dialog is shown again for the next item once it has been hidden
                dlgAnswered = dlg;
                // Whenever the dialog's visibility changes, including when it is hidden and shown
                // again for the next item, the marker is cleared so that the next showing gets the
                // next answer.
                dlg.VisibleChanged += (sender2, e2) => dlgAnswered = null;
                if (queue.Count > 0)
                {
                    queue.Dequeue()(dlg);
                }
                else
                {
                    bUnexpected = true;
                    // Cancelling an unexpected dialog lets the click handler return, so the test
                    // fails with the message below instead of hanging.
                    dlg.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            m_WinFileM.MainMenuStrip.Items[strMenu].PerformClick();
            timer.Stop();
            timer.Dispose();
            // Every queued answer must have been used, so fewer dialogs than answers also fails
            // the test.
            Assert.Empty(queue);
            Assert.False(bUnexpected, "a dialog opened that the test did not answer");
        }

        protected static T Find<T>(Form dlg, string strName) where T : Control
        {
            // The search includes nested controls; a missing name throws IndexOutOfRangeException.
            return (T)dlg.Controls.Find(strName, true)[0];
        }

        protected static void Click(Form dlg, string strButton)
        {
            Find<Button>(dlg, strButton).PerformClick();
        }

        protected static void Check(Form dlg, string strName, bool bChecked = true)
        {
            // Only radio buttons and check boxes are expected; any other control fails the
            // CheckBox cast.
            Control control = Find<Control>(dlg, strName);
            if (control is RadioButton)
            {
                ((RadioButton)control).Checked = bChecked;
            }
            else
            {
                ((CheckBox)control).Checked = bChecked;
            }
        }

        protected string[] ListNames()
        {
            return m_cSysListView.Items.Cast<ListViewItem>().Select(lvi => lvi.Text).ToArray();
        }

        protected string ListDate(string strName)
        {
            // Single requires exactly one item with that name; SubItems[2] is the Modified column.
            return m_cSysListView.Items.Cast<ListViewItem>().Single(lvi => lvi.Text == strName).SubItems[2].Text;
        }

        protected bool IsReadOnly(string strName)
        {
            return (File.GetAttributes(PathOf(strName)) & FileAttributes.ReadOnly) != 0;
        }
    }
}
