/*
 * Starts a WinForms window on one folder, taken from the first command-line argument or else the
 * current directory, and shows it as a file list with a menu and a status bar. The list control
 * does the folder work and reports back through four events; this form turns them into status
 * text, cursor and progress-bar changes. It also wires the list's refresh request back to the list
 * itself, so a dialog that asks for a refresh reloads the folder. Each menu item except the
 * calendar passes the full paths of the selected items to a dialog and does nothing when none are
 * selected.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WinFileM
{
    /// <summary>
    /// Main window: the file list of one folder, a menu for the dialogs and a status bar
    /// </summary>
    public class WinFileM : Form
    {
        /// <summary>
        /// The program's key under HKEY_CURRENT_USER
        /// </summary>
        public const string m_cstrRegistryKey = @"Software\WinFileM";

        private cSysListView m_cSysListView;
        private MenuStrip menuStrip;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lblStatus;
        private ToolStripProgressBar progressBar;

        public WinFileM(string strDirectory)
        {
            m_cSysListView = new cSysListView();
            m_cSysListView.Name = "m_cSysListView";
            m_cSysListView.Dock = DockStyle.Fill;
            // The refresh event is handled by the list's own LVRefresh, so a dialog that calls
            // FireRefreshNeeded reloads the folder without going through this form.
            m_cSysListView.OnRefreshNeeded += new cSysListView.RefreshNeededHandler(m_cSysListView.LVRefresh);
            m_cSysListView.OnMessageHandler += new cSysListView.MessageHandler(m_cSysListView_OnMessageHandler);
            m_cSysListView.OnWaitCursor += new cSysListView.WaitCursorHandler(m_cSysListView_OnWaitCursor);
            m_cSysListView.OnProgressBar += new cSysListView.ProgressBarHandler(m_cSysListView_OnProgressBar);

            menuStrip = new MenuStrip();
            menuStrip.Items.Add("&Attributes...", null, new EventHandler(menuAttributes_Click)).Name = "menuAttributes";
            menuStrip.Items.Add("&Date/Time...", null, new EventHandler(menuDateTime_Click)).Name = "menuDateTime";
            menuStrip.Items.Add("&Encrypt/Decrypt...", null, new EventHandler(menuCrypt_Click)).Name = "menuCrypt";
            menuStrip.Items.Add("&Calendar", null, new EventHandler(menuCalendar_Click)).Name = "menuCalendar";

            lblStatus = new ToolStripStatusLabel();
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            progressBar = new ToolStripProgressBar();
            progressBar.Visible = false;
            // The label is added before the progress bar, so the label is item 0 and the bar is
            // item 1 of the strip.
            statusStrip = new StatusStrip();
            statusStrip.Items.Add(lblStatus);
            statusStrip.Items.Add(progressBar);

            // The list fills whatever client area the menu and status strips leave free.
            Controls.Add(m_cSysListView);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
            MainMenuStrip = menuStrip;
            ClientSize = new Size(600, 400);
            // LVSetDirectory resolves the path, lists it and starts watching it, so the list is
            // already filled before the window first appears.
            m_cSysListView.LVSetDirectory(strDirectory);
            Text = "WinFileM - " + Path.GetFullPath(strDirectory);
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // With no argument, the window opens on the process's current directory.
            Application.Run(new WinFileM(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory()));
        }

        private void menuAttributes_Click(object sender, EventArgs e)
        {
            string[] strFiles = m_cSysListView.LVGetSelectedItems();
            if (strFiles.Length > 0)
            {
                // The object is disposed as soon as its constructor returns, so any dialog it
                // shows runs modally inside this click handler.
                new cDlgAttrib(m_cSysListView, strFiles).Dispose();
            }
        }

        private void menuDateTime_Click(object sender, EventArgs e)
        {
            string[] strFiles = m_cSysListView.LVGetSelectedItems();
            if (strFiles.Length > 0)
            {
                new cDlgDateTime(m_cSysListView, strFiles).Dispose();
            }
        }

        private void menuCrypt_Click(object sender, EventArgs e)
        {
            string[] strFiles = m_cSysListView.LVGetSelectedItems();
            if (strFiles.Length > 0)
            {
                new cDlgCrypt(m_cSysListView, strFiles).Dispose();
            }
        }

        private void menuCalendar_Click(object sender, EventArgs e)
        {
            // The calendar is shown modeless and owned by this window, and it is not disposed
            // here; it stays open beside the main window.
            new cDlgCalendar().Show(this);
        }

        private void m_cSysListView_OnMessageHandler(string strMessage, bool bError)
        {
            lblStatus.Text = strMessage;
            // Error messages are shown in red; any other message returns the label to the normal
            // control text colour.
            lblStatus.ForeColor = bError ? Color.Red : SystemColors.ControlText;
        }

        private void m_cSysListView_OnWaitCursor(bool bWait)
        {
            Cursor = bWait ? Cursors.WaitCursor : Cursors.Default;
        }

        private void m_cSysListView_OnProgressBar(bool bHide, int nPercent)
        {
            progressBar.Visible = !bHide;
            // With the bar's default range of 0 to 100, a percentage outside that range makes this
            // setter throw ArgumentOutOfRangeException.
            progressBar.Value = nPercent;
        }
    }
}
