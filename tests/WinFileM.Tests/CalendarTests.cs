/*
 * Checks that the calendar window opens at the left, top and height stored under the program's
 * registry key, and that it writes its bounds back there.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace WinFileM.Tests
{
    public class CalendarTests : WindowTest
    {
        [Fact]
        public void Calendar_FromMainWindow_OpensAtTheStoredBoundsAndWritesTheShownBoundsBack()
        {
            // The key is deleted first, so only the three values written below exist when the
            // calendar opens.
            Registry.CurrentUser.DeleteSubKeyTree(WinFileM.m_cstrRegistryKey, false);
            RegistryKey rkey = Registry.CurrentUser.CreateSubKey(WinFileM.m_cstrRegistryKey);
            rkey.SetValue("CalendarPositionLeft", 123);
            rkey.SetValue("CalendarPositionTop", 45);
            rkey.SetValue("CalendarPositionHeight", 260);
            rkey.Close();

            m_WinFileM.MainMenuStrip.Items["menuCalendar"].PerformClick();
            // The calendar is modeless and PerformClick returns at once, so messages are pumped a
            // few times to let it load and show.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
            }
            cDlgCalendar dlg = Application.OpenForms.OfType<cDlgCalendar>().Single();

            // No width is stored, so the test accepts whatever width the dialog has, but it
            // expects that width to be written back.
            Assert.Equal(new Rectangle(123, 45, dlg.Width, 260), dlg.Bounds);
            rkey = Registry.CurrentUser.OpenSubKey(WinFileM.m_cstrRegistryKey);
            Assert.Equal(new[] { 123, 45, dlg.Width, 260 }, new[] { "Left", "Top", "Width", "Height" }.Select(str => (int)rkey.GetValue("CalendarPosition" + str)));
            rkey.Close();
            dlg.Close();
            Registry.CurrentUser.DeleteSubKeyTree(WinFileM.m_cstrRegistryKey, false);
        }
    }
}
