using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace WinFileM
{
    /// <summary>
    /// DlgCalendar
    /// </summary>
    public partial class cDlgCalendar : Form
    {
        #region --- types, constants
        /// <summary>
        /// Prefix joined to each suffix below to form the value name, e.g. "CalendarPosition" +
        /// "Left" gives "CalendarPositionLeft". Renaming any of these loses previously saved
        /// bounds.
        /// </summary>
        private const string  m_cstrWindowPos       = "CalendarPosition";
        private const string  m_cstrWindowPosLeft   = "Left";
        private const string  m_cstrWindowPosTop    = "Top";
        private const string  m_cstrWindowPosWidth  = "Width";
        private const string  m_cstrWindowPosHeight = "Height";
        #endregion
        
        #region --- functions
        // constructor
        public cDlgCalendar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets called after constructor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cDlgCalendar_Load(object sender, EventArgs e)
        {
            // read window position
            ReadWindowPositionFromRegistry();
        }

        /// <summary>
        /// Gets called when the window is up and running
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cDlgCalendar_Shown(object sender, EventArgs e)
        {
            // Write window position, maybe there was a previous window height/position saved in the registry
            // which was changed due to the actual resolution. Write it again to the registry so the next time
            // the dialog will be started again at the corrected position
            SaveWindowPositionToRegistry();
        }

        /// <summary>
        /// Gets called if the resizing has been stopped by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cDlgCalendar_ResizeEnd(object sender, EventArgs e)
        {
            // write new window position
            SaveWindowPositionToRegistry();
        }

        /// <summary>
        /// Write window position to the registry
        /// </summary>
        private void SaveWindowPositionToRegistry()
        {
            // CreateSubKey opens the key for writing and creates it on the first save.
            RegistryKey rkey = Registry.CurrentUser.CreateSubKey(WinFileM.m_cstrRegistryKey);

            // ResizeEnd is also raised after the user only moves the window, so a drag alone
            // updates Left and Top.
            rkey.SetValue(m_cstrWindowPos + m_cstrWindowPosLeft,   this.Left);
            rkey.SetValue(m_cstrWindowPos + m_cstrWindowPosTop,    this.Top);
            rkey.SetValue(m_cstrWindowPos + m_cstrWindowPosWidth,  this.Size.Width);
            rkey.SetValue(m_cstrWindowPos + m_cstrWindowPosHeight, this.Size.Height);
            rkey.Close();
        }

        /// <summary>
        /// Read window position from the registry
        /// </summary>
        private void ReadWindowPositionFromRegistry()
        {
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(WinFileM.m_cstrRegistryKey);

            // OpenSubKey returns null before anything has been saved, which leaves the designer
            // bounds in place.
            if (rkey != null)
            {
                // Each value must be a DWORD, as SetValue writes for an int, or the cast throws. A
                // missing value falls back to the current bound.
                Left   = (int) rkey.GetValue(m_cstrWindowPos + m_cstrWindowPosLeft,   this.Left);
                Top    = (int) rkey.GetValue(m_cstrWindowPos + m_cstrWindowPosTop,    this.Top);
                Width  = (int) rkey.GetValue(m_cstrWindowPos + m_cstrWindowPosWidth,  this.Width);
                Height = (int) rkey.GetValue(m_cstrWindowPos + m_cstrWindowPosHeight, this.Height);
                rkey.Close();
            }
        }
        #endregion
    }
}
