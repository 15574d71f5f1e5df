/*
 * Lists a folder's subfolders and then its files in a details view, and reloads the whole list
 * from disk whenever a watcher reports a change in that folder. The host calls LVSetDirectory
 * first, because it fixes the folder path that the watcher, LVRefresh and LVGetSelectedItems all
 * rely on. Dialogs call the Fire methods to send messages, cursor changes, progress and refresh
 * requests to whichever host has subscribed. They can also pause the watcher with LVStopWatcher
 * and resume it with LVStartWatcher.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WinFileM
{
    /// <summary>
    /// The main window's file list: one folder's subfolders and files with name, size and
    /// last-modified date. A FileSystemWatcher reloads it when the folder changes on disk.
    /// </summary>
    public class cSysListView : ListView
    {
        /// <summary>
        /// Each Fire method below checks its event for subscribers before raising it, so an
        /// unsubscribed event is silently skipped.
        /// </summary>
        public delegate void RefreshNeededHandler();
        public event RefreshNeededHandler OnRefreshNeeded;
        public delegate void MessageHandler(string strMessage, bool bError);
        public event MessageHandler OnMessageHandler;
        public delegate void WaitCursorHandler(bool bWait);
        public event WaitCursorHandler OnWaitCursor;
        public delegate void ProgressBarHandler(bool bHide, int nPercent);
        public event ProgressBarHandler OnProgressBar;

        /// <summary>
        /// Date format of the date column; DateTimePicker parses ToShortDateString() with it
        /// </summary>
        public string strDateCustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        private string m_strDirectory;
        private FileSystemWatcher m_fsw;

        public cSysListView()
        {
            View = View.Details;
            MultiSelect = true;
            FullRowSelect = true;
            Columns.Add("Name", 250);
            Columns.Add("Size", 100, HorizontalAlignment.Right);
            Columns.Add("Modified", 160);

            m_fsw = new FileSystemWatcher();
            // The synchronizing object makes the watcher's events run on this control's UI thread,
            // which is required because the handler rebuilds Items.
            m_fsw.SynchronizingObject = this;
            m_fsw.Changed += new FileSystemEventHandler(m_fsw_Changed);
            m_fsw.Created += new FileSystemEventHandler(m_fsw_Changed);
            m_fsw.Deleted += new FileSystemEventHandler(m_fsw_Changed);
            // Renames and deletions also reach the same handler, so every kind of change leads to
            // a full reload.
            m_fsw.Renamed += new RenamedEventHandler(m_fsw_Changed);
        }

        /// <summary>
        /// Lists the given folder and watches it
        /// </summary>
        public void LVSetDirectory(string strDirectory)
        {
            m_strDirectory = Path.GetFullPath(strDirectory);
            // Setting the watcher path throws if the folder does not exist, so a missing folder
            // fails here, before the list is filled.
            m_fsw.Path = m_strDirectory;
            LVRefresh();
            // The watcher starts only after the first fill, so that fill cannot trigger a second,
            // redundant reload.
            LVStartWatcher();
        }

        /// <summary>
        /// Reloads the list from disk
        /// </summary>
        public void LVRefresh()
        {
            DirectoryInfo di = new DirectoryInfo(m_strDirectory);
            // BeginUpdate and EndUpdate suppress redrawing while the list is cleared and rebuilt,
            // so the user sees the result in one step.
            BeginUpdate();
            Items.Clear();
            foreach (DirectoryInfo diSub in di.GetDirectories())
            {
                // Folders get an empty Size cell, while their modified dates use the same format
                // as files.
                Items.Add(new ListViewItem(new string[] { diSub.Name, "", LVFormatDate(diSub.LastWriteTime) }));
            }
            foreach (FileInfo fi in di.GetFiles())
            {
                Items.Add(new ListViewItem(new string[] { fi.Name, fi.Length.ToString(), LVFormatDate(fi.LastWriteTime) }));
            }
            EndUpdate();
        }

        /// <summary>
        /// Full paths of the selected items
        /// </summary>
        public string[] LVGetSelectedItems()
        {
            // Each selected item's Name column text is combined with the listed folder; selecting
            // "a.txt" in C:\x gives C:\x\a.txt.
            return SelectedItems.Cast<ListViewItem>().Select(lvi => Path.Combine(m_strDirectory, lvi.Text)).ToArray();
        }

        public long LVGetItemSize(string strFile)
        {
            FileInfo fi = new FileInfo(strFile);
            // Paths that are not existing files count as 0, and this includes folders; a folder
            // such as "sub" contributes nothing to the total.
            return fi.Exists ? fi.Length : 0;
        }

        public long LVGetItemTotalSize(string[] strFiles)
        {
            // An empty array sums to 0.
            return strFiles.Sum(strFile => LVGetItemSize(strFile));
        }

        /// <summary>
        /// While the watcher is stopped, changes on disk do not reload the list; LVRefresh can
        /// still be called directly.
        /// </summary>
        public void LVStopWatcher()
        {
            m_fsw.EnableRaisingEvents = false;
        }

        public void LVStartWatcher()
        {
            m_fsw.EnableRaisingEvents = true;
        }

        public void FireRefreshNeeded()
        {
            if (OnRefreshNeeded != null)
            {
                OnRefreshNeeded();
            }
        }

        public void FireMessageHandler(string strMessage, bool bError)
        {
            if (OnMessageHandler != null)
            {
                OnMessageHandler(strMessage, bError);
            }
        }

        public void FireWaitCursor(bool bWait)
        {
            if (OnWaitCursor != null)
            {
                OnWaitCursor(bWait);
            }
        }

        public void FireProgressBar(bool bHide, int nPercent)
        {
            if (OnProgressBar != null)
            {
                OnProgressBar(bHide, nPercent);
            }
        }

        private string LVFormatDate(DateTime dt)
        {
            // The date part follows strDateCustomFormat, and the long time string of the current
            // culture is appended after one space. For example, with the pattern M/d/yyyy, 4 March
            // 2021 starts with "3/4/2021 ".
            return dt.ToString(strDateCustomFormat) + " " + dt.ToLongTimeString();
        }

        private void m_fsw_Changed(object sender, FileSystemEventArgs e)
        {
            // Several events from a single operation each cause a full reload.
            LVRefresh();
        }
    }
}
