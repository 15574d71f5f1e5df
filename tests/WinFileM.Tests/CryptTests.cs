/*
 * Runs the encrypt and decrypt dialog from the main window's menu and checks the files it writes,
 * the status bar and the list. It covers a single DES round trip, Encrypt All with AES, skipping a
 * file with No, Cancel, and an existing .enc file. The last case also checks that the folder
 * watcher still reloads the list afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CryptAlgorithms;
using Xunit;

namespace WinFileM.Tests
{
    public class CryptTests : WindowTest
    {
        /// <summary>
        /// Builds one dialog answer: it selects the algorithm's radio button, types the key into
        /// that algorithm's key box and clicks the given button.
        /// </summary>
        private static Action<Form> Answer(string strAlgorithm, string strKey, string strButton)
        {
            return dlg =>
            {
                Check(dlg, "radioButton" + strAlgorithm);
                Find<TextBox>(dlg, "txtKey" + strAlgorithm).Text = strKey;
                Click(dlg, strButton);
            };
        }

        private ToolStripItem StatusItem(int nIndex)
        {
            // Item 0 is the status label and item 1 is the progress bar, matching the order in
            // which the main window adds them.
            return m_WinFileM.Controls.OfType<StatusStrip>().Single().Items[nIndex];
        }

        [Fact]
        public void EncryptWithDesThenDecrypt_FromMainWindow_WritesEncWithSourceDateAndDecGivesSourceBack()
        {
            // The list is reloaded after the date change so that it shows the new date.
            File.SetLastWriteTime(PathOf("a.txt"), new DateTime(2021, 3, 4, 5, 6, 7));
            m_cSysListView.LVRefresh();

            Open("menuCrypt", new[] { "a.txt" }, Answer("DES", "secret", "btnEncrypt"));

            Assert.True(File.Exists(PathOf("a.txt.enc")));
            Assert.Equal("Encrypting a.txt", StatusItem(0).Text);
            Assert.NotEqual(Color.Red, StatusItem(0).ForeColor);
            Assert.Equal(100, ((ToolStripProgressBar)StatusItem(1)).Value);
            // The listed dates match, so the .enc file carries the source file's modified time.
            Assert.Equal(ListDate("a.txt"), ListDate("a.txt.enc"));

            Open("menuCrypt", new[] { "a.txt.enc" }, Answer("DES", "secret", "btnDecrypt"));

            // Decrypting appends .dec, so a.txt.enc becomes a.txt.enc.dec.
            Assert.Equal(File.ReadAllBytes(PathOf("a.txt")), File.ReadAllBytes(PathOf("a.txt.enc.dec")));
            Assert.Contains("a.txt.enc.dec", ListNames());
        }

        [Fact]
        public void EncryptAllWithAes_EncryptsEveryPendingFile()
        {
            string strMessage;

            Open("menuCrypt", new[] { "a.txt", "b.txt" }, Answer("AES", "aes key", "btnEncryptAll"));

            // The AES output is checked with the library directly rather than through the dialog.
            Assert.True(new AZcrypt().AES_Decrypt(PathOf("a.txt.enc"), PathOf("a.back"), out strMessage, "aes key"), strMessage);
            Assert.Equal(File.ReadAllBytes(PathOf("a.txt")), File.ReadAllBytes(PathOf("a.back")));
            Assert.True(File.Exists(PathOf("b.txt.enc")));
            Assert.Contains("b.txt.enc", ListNames());
        }

        [Fact]
        public void NoSkipsAFileAndGoesOn_CancelStopsWithNothingWritten()
        {
            string strSkipped = null;
            bool bAllEnabledForLastFile = true;

            Open("menuCrypt", new[] { "a.txt", "b.txt" },
                dlg => { strSkipped = Find<Label>(dlg, "lblFile").Text; Click(dlg, "btnNo"); },
                dlg => { bAllEnabledForLastFile = Find<Button>(dlg, "btnEncryptAll").Enabled; Answer("DES", "key", "btnEncrypt")(dlg); });

            Assert.False(File.Exists(PathOf(strSkipped + ".enc")));
            Assert.True(File.Exists(PathOf((strSkipped == "a.txt" ? "b.txt" : "a.txt") + ".enc")));
            Assert.False(bAllEnabledForLastFile);

            // The file count is taken before Cancel, so the assert shows that Cancel wrote
            // nothing, even after switching to RC2.
            int nFiles = Directory.GetFiles(m_strDirectory).Length;
            Open("menuCrypt", new[] { "a.txt", "b.txt" }, dlg => { Check(dlg, "radioButtonRC2"); Click(dlg, "btnCancel"); });

            Assert.Equal(nFiles, Directory.GetFiles(m_strDirectory).Length);
        }

        [Fact]
        public void EncryptOntoAnExistingEncFile_WritesNothingAndShowsTheErrorAndTheListStillFollowsTheDisk()
        {
            File.WriteAllText(PathOf("a.txt.enc"), "already here");

            Open("menuCrypt", new[] { "a.txt" }, Answer("DES", "secret", "btnEncrypt"));

            Assert.Equal("already here", File.ReadAllText(PathOf("a.txt.enc")));
            // The error names the existing file and is shown in red.
            Assert.Contains("a.txt.enc", StatusItem(0).Text);
            Assert.Equal(Color.Red, StatusItem(0).ForeColor);

            File.WriteAllText(PathOf("new.txt"), "made by another program");
            // Watcher events arrive through the UI thread's messages, so the loop pumps messages
            // until the new file is listed, for at most 10 seconds.
            DateTime dtEnd = DateTime.Now.AddSeconds(10);
            while (!ListNames().Contains("new.txt") && DateTime.Now < dtEnd)
            {
                Application.DoEvents();
            }
            Assert.Contains("new.txt", ListNames());
        }
    }
}
