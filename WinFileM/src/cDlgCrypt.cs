/*
 * Shows a modal prompt for each file in a list and encrypts or decrypts it through an AZcrypt
 * instance, using the algorithm and key chosen in the prompt. All the work runs inside the
 * constructor. It wires the progress callback, then cDlgCryptInitialize calls ShowDialog once per
 * existing file and maps the returned DialogResult to a skip, a stop, a single-file run or an
 * all-file run. cDlgCrypt_setEncrypt and cDlgCrypt_setDecrypt pick the call from the checked radio
 * button and flag a list refresh on success. cryptMethod_OnProgressBar turns block sizes into a
 * percentage, using size fields the loop resets before each run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using CryptAlgorithms;

namespace WinFileM {
    /// <summary>
    /// Dialog for file encryption and decryption
    /// </summary>
    public class cDlgCrypt : Form {
        private IContainer components = null;
        private GroupBox grpBox1;
        private Label lblFile;
        private Label lblDirectory;
        private Button btnCancel;
        private Button btnNo;
        private Button btnEncryptAll;
        private Button btnEncrypt;
        private Button btnDecryptAll;
        private Button btnDecrypt;
        private GroupBox grpBox2;
        private RadioButton radioButtonRC2;
        private RadioButton radioButtonAES;
        private RadioButton radioButtonTDES;
        private RadioButton radioButtonDES;
        private TextBox txtKeyDES;
        private Label label0;
        private TextBox txtKeyTDES;
        private TextBox txtKeyRC2;
        private TextBox txtKeyAES;
        private Label label1;
        private Label label2;
        private Label label3;
        /// <summary>
        /// Owning list view; it receives every cursor, watcher, progress, message and refresh call
        /// this dialog makes.
        /// </summary>
        private cSysListView m_cSysListView;
        /// <summary>
        /// Files still to handle; after each single-file step or skip it is replaced by the result
        /// of cCommon.ReduceStringArray, and both the button-mode test and the all-file loops read
        /// the current value.
        /// </summary>
        private string[] m_strFiles;
        /// <summary>
        /// Set by any successful encrypt or decrypt and read once by the constructor, so the list
        /// gets one refresh however many files were handled.
        /// </summary>
        private bool m_bRefreshNeeded;
        /// <summary>
        /// Divisor for the percentage: one file's size for a single-file run, or the size of all of
        /// m_strFiles for an all-file run.
        /// </summary>
        private long m_lCryptSizeTotal;
        /// <summary>
        /// Reset to 0 before each run but not between the files of an all-file run, so one progress
        /// bar covers the whole batch.
        /// </summary>
        private long m_lCryptSizeCurrent;
        /// <summary>
        /// Last percentage sent, so that only increases reach the progress bar.
        /// </summary>
        private long m_lPercent;
        /// <summary>
        /// Raises OnProgressBar with a block size while it processes a file.
        /// </summary>
        private AZcrypt cryptMethod;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed</param>
        protected override void Dispose(bool disposing) {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(cDlgCrypt));
            this.grpBox1 = new GroupBox();
            this.lblFile = new Label();
            this.lblDirectory = new Label();
            this.btnCancel = new Button();
            this.btnNo = new Button();
            this.btnEncryptAll = new Button();
            this.btnEncrypt = new Button();
            this.btnDecryptAll = new Button();
            this.btnDecrypt = new Button();
            this.grpBox2 = new GroupBox();
            this.radioButtonDES = new RadioButton();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.txtKeyAES = new TextBox();
            this.txtKeyTDES = new TextBox();
            this.txtKeyRC2 = new TextBox();
            this.label0 = new Label();
            this.radioButtonRC2 = new RadioButton();
            this.radioButtonAES = new RadioButton();
            this.radioButtonTDES = new RadioButton();
            this.txtKeyDES = new TextBox();
            this.grpBox1.SuspendLayout();
            this.grpBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpBox1
            // 
            this.grpBox1.AccessibleDescription = null;
            this.grpBox1.AccessibleName = null;
            resources.ApplyResources(this.grpBox1, "grpBox1");
            this.grpBox1.BackgroundImage = null;
            this.grpBox1.Controls.Add(this.lblFile);
            this.grpBox1.Controls.Add(this.lblDirectory);
            this.grpBox1.Font = null;
            this.grpBox1.Name = "grpBox1";
            this.grpBox1.TabStop = false;
            // 
            // lblFile
            // 
            this.lblFile.AccessibleDescription = null;
            this.lblFile.AccessibleName = null;
            resources.ApplyResources(this.lblFile, "lblFile");
            this.lblFile.AutoEllipsis = true;
            this.lblFile.Font = null;
            this.lblFile.Name = "lblFile";
            // 
            // lblDirectory
            // 
            this.lblDirectory.AccessibleDescription = null;
            this.lblDirectory.AccessibleName = null;
            resources.ApplyResources(this.lblDirectory, "lblDirectory");
            this.lblDirectory.AutoEllipsis = true;
            this.lblDirectory.Font = null;
            this.lblDirectory.Name = "lblDirectory";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            this.btnNo.AccessibleDescription = null;
            this.btnNo.AccessibleName = null;
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.BackgroundImage = null;
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Font = null;
            this.btnNo.Name = "btnNo";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // btnEncryptAll
            // 
            this.btnEncryptAll.AccessibleDescription = null;
            this.btnEncryptAll.AccessibleName = null;
            resources.ApplyResources(this.btnEncryptAll, "btnEncryptAll");
            this.btnEncryptAll.BackgroundImage = null;
            this.btnEncryptAll.DialogResult = DialogResult.OK;
            this.btnEncryptAll.Font = null;
            this.btnEncryptAll.Name = "btnEncryptAll";
            this.btnEncryptAll.UseVisualStyleBackColor = true;
            // 
            // btnEncrypt
            // 
            this.btnEncrypt.AccessibleDescription = null;
            this.btnEncrypt.AccessibleName = null;
            resources.ApplyResources(this.btnEncrypt, "btnEncrypt");
            this.btnEncrypt.BackgroundImage = null;
            this.btnEncrypt.DialogResult = DialogResult.Yes;
            this.btnEncrypt.Font = null;
            this.btnEncrypt.Name = "btnEncrypt";
            this.btnEncrypt.UseVisualStyleBackColor = true;
            // 
            // btnDecryptAll
            // 
            this.btnDecryptAll.AccessibleDescription = null;
            this.btnDecryptAll.AccessibleName = null;
            resources.ApplyResources(this.btnDecryptAll, "btnDecryptAll");
            this.btnDecryptAll.BackgroundImage = null;
            this.btnDecryptAll.DialogResult = DialogResult.Ignore;
            this.btnDecryptAll.Font = null;
            this.btnDecryptAll.Name = "btnDecryptAll";
            this.btnDecryptAll.UseVisualStyleBackColor = true;
            // 
            // btnDecrypt
            // 
            this.btnDecrypt.AccessibleDescription = null;
            this.btnDecrypt.AccessibleName = null;
            resources.ApplyResources(this.btnDecrypt, "btnDecrypt");
            this.btnDecrypt.BackgroundImage = null;
            this.btnDecrypt.DialogResult = DialogResult.Retry;
            this.btnDecrypt.Font = null;
            this.btnDecrypt.Name = "btnDecrypt";
            this.btnDecrypt.UseVisualStyleBackColor = true;
            // 
            // grpBox2
            // 
            this.grpBox2.AccessibleDescription = null;
            this.grpBox2.AccessibleName = null;
            resources.ApplyResources(this.grpBox2, "grpBox2");
            this.grpBox2.BackgroundImage = null;
            this.grpBox2.Controls.Add(this.radioButtonDES);
            this.grpBox2.Controls.Add(this.label3);
            this.grpBox2.Controls.Add(this.label2);
            this.grpBox2.Controls.Add(this.label1);
            this.grpBox2.Controls.Add(this.txtKeyAES);
            this.grpBox2.Controls.Add(this.txtKeyTDES);
            this.grpBox2.Controls.Add(this.txtKeyRC2);
            this.grpBox2.Controls.Add(this.label0);
            this.grpBox2.Controls.Add(this.radioButtonRC2);
            this.grpBox2.Controls.Add(this.radioButtonAES);
            this.grpBox2.Controls.Add(this.radioButtonTDES);
            this.grpBox2.Controls.Add(this.txtKeyDES);
            this.grpBox2.Font = null;
            this.grpBox2.Name = "grpBox2";
            this.grpBox2.TabStop = false;
            // 
            // radioButtonDES
            // 
            this.radioButtonDES.AccessibleDescription = null;
            this.radioButtonDES.AccessibleName = null;
            resources.ApplyResources(this.radioButtonDES, "radioButtonDES");
            this.radioButtonDES.BackgroundImage = null;
            this.radioButtonDES.Font = null;
            this.radioButtonDES.Name = "radioButtonDES";
            this.radioButtonDES.TabStop = true;
            this.radioButtonDES.UseVisualStyleBackColor = true;
            this.radioButtonDES.CheckedChanged += new EventHandler(this.radioButtonDES_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // txtKeyAES
            // 
            this.txtKeyAES.AccessibleDescription = null;
            this.txtKeyAES.AccessibleName = null;
            resources.ApplyResources(this.txtKeyAES, "txtKeyAES");
            this.txtKeyAES.BackgroundImage = null;
            this.txtKeyAES.Font = null;
            this.txtKeyAES.Name = "txtKeyAES";
            // 
            // txtKeyTDES
            // 
            this.txtKeyTDES.AccessibleDescription = null;
            this.txtKeyTDES.AccessibleName = null;
            resources.ApplyResources(this.txtKeyTDES, "txtKeyTDES");
            this.txtKeyTDES.BackgroundImage = null;
            this.txtKeyTDES.Font = null;
            this.txtKeyTDES.Name = "txtKeyTDES";
            // 
            // txtKeyRC2
            // 
            this.txtKeyRC2.AccessibleDescription = null;
            this.txtKeyRC2.AccessibleName = null;
            resources.ApplyResources(this.txtKeyRC2, "txtKeyRC2");
            this.txtKeyRC2.BackgroundImage = null;
            this.txtKeyRC2.Font = null;
            this.txtKeyRC2.Name = "txtKeyRC2";
            // 
            // label0
            // 
            this.label0.AccessibleDescription = null;
            this.label0.AccessibleName = null;
            resources.ApplyResources(this.label0, "label0");
            this.label0.Font = null;
            this.label0.Name = "label0";
            // 
            // radioButtonRC2
            // 
            this.radioButtonRC2.AccessibleDescription = null;
            this.radioButtonRC2.AccessibleName = null;
            resources.ApplyResources(this.radioButtonRC2, "radioButtonRC2");
            this.radioButtonRC2.BackgroundImage = null;
            this.radioButtonRC2.Font = null;
            this.radioButtonRC2.Name = "radioButtonRC2";
            this.radioButtonRC2.TabStop = true;
            this.radioButtonRC2.UseVisualStyleBackColor = true;
            this.radioButtonRC2.CheckedChanged += new EventHandler(this.radioButtonRC2_CheckedChanged);
            // 
            // radioButtonAES
            // 
            this.radioButtonAES.AccessibleDescription = null;
            this.radioButtonAES.AccessibleName = null;
            resources.ApplyResources(this.radioButtonAES, "radioButtonAES");
            this.radioButtonAES.BackgroundImage = null;
            this.radioButtonAES.Font = null;
            this.radioButtonAES.Name = "radioButtonAES";
            this.radioButtonAES.TabStop = true;
            this.radioButtonAES.UseVisualStyleBackColor = true;
            this.radioButtonAES.CheckedChanged += new EventHandler(this.radioButtonAES_CheckedChanged);
            // 
            // radioButtonTDES
            // 
            this.radioButtonTDES.AccessibleDescription = null;
            this.radioButtonTDES.AccessibleName = null;
            resources.ApplyResources(this.radioButtonTDES, "radioButtonTDES");
            this.radioButtonTDES.BackgroundImage = null;
            this.radioButtonTDES.Font = null;
            this.radioButtonTDES.Name = "radioButtonTDES";
            this.radioButtonTDES.TabStop = true;
            this.radioButtonTDES.UseVisualStyleBackColor = true;
            this.radioButtonTDES.CheckedChanged += new EventHandler(this.radioButtonTDES_CheckedChanged);
            // 
            // txtKeyDES
            // 
            this.txtKeyDES.AccessibleDescription = null;
            this.txtKeyDES.AccessibleName = null;
            resources.ApplyResources(this.txtKeyDES, "txtKeyDES");
            this.txtKeyDES.BackgroundImage = null;
            this.txtKeyDES.Font = null;
            this.txtKeyDES.Name = "txtKeyDES";
            // 
            // cDlgCrypt
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.grpBox2);
            this.Controls.Add(this.btnDecryptAll);
            this.Controls.Add(this.btnDecrypt);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnEncryptAll);
            this.Controls.Add(this.btnEncrypt);
            this.Controls.Add(this.grpBox1);
            this.Font = null;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cDlgCrypt";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.grpBox1.ResumeLayout(false);
            this.grpBox1.PerformLayout();
            this.grpBox2.ResumeLayout(false);
            this.grpBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Default constructor for the dialog
        /// </summary>
        /// <param name="cSysListView">Parent object</param>
        /// <param name="strFiles">Array of files for encrypting/decrypting</param>
        public cDlgCrypt(cSysListView cSysListView, string[] strFiles) {
            // Controls must exist before the loop below sets their properties and shows the form.
            InitializeComponent();
            m_cSysListView = cSysListView;
            m_strFiles = strFiles;
            
            cryptMethod = new AZcrypt();
            // Subscribed before the loop so that every run reports progress.
            cryptMethod.OnProgressBar += new AZcrypt.StepProgressBar(cryptMethod_OnProgressBar);

            // Returns only after a cancel, a failed operation, an all-file run, or the last file.
            cDlgCryptInitialize();
            if (m_bRefreshNeeded) {
                m_cSysListView.FireRefreshNeeded();
            }
            // Restarts the watcher and clears the wait cursor here because a failing run breaks
            // out of the loop without doing so.
            m_cSysListView.LVStartWatcher();
            m_cSysListView.FireWaitCursor(false);
        }

        /// <summary>
        /// Initialize dialog control elements and process encrypting/decrypting
        /// </summary>
        private void cDlgCryptInitialize() {
            int iIndex = 0;
            // No key box is editable until a radio handler enables the one for its algorithm.
            txtKeyDES.Enabled = false;
            txtKeyRC2.Enabled = false;
            txtKeyTDES.Enabled = false;
            txtKeyAES.Enabled = false;

            // A foreach over an array evaluates the array once, so replacing m_strFiles inside the
            // loop does not change which entries are visited.
            foreach (string strFile in m_strFiles) {
                // Reads the current m_strFiles, so a batch can switch to single-file mode partway
                // through: Enter then triggers Encrypt and both all-file buttons are disabled.
                if (m_strFiles.GetLength(0) < 2) {
                    this.AcceptButton = btnEncrypt;
                    btnEncryptAll.Enabled = false;
                    btnDecryptAll.Enabled = false;
                }
                else {
                    this.AcceptButton = btnEncryptAll;
                    btnEncryptAll.Enabled = true;
                    btnDecryptAll.Enabled = true;
                }
                iIndex++;
                FileInfo fi = new FileInfo(strFile);
                // Paths that no longer exist are passed over without a prompt.
                if (fi.Exists) {
                    lblDirectory.Text = fi.DirectoryName;
                    lblFile.Text = fi.Name;
                    // The same form is shown again for each file. The buttons return Yes for
                    // Encrypt, OK for Encrypt all, Retry for Decrypt, Ignore for Decrypt all, No
                    // for skip, and Cancel for Cancel or Esc. Closing the window also returns
                    // Cancel.
                    DialogResult result = this.ShowDialog();
                    if (result == DialogResult.Cancel) {
                        break;
                    }
                    else if (result == DialogResult.No) {
                        // Skipping removes the file from the array the all-file branches will use.
                        m_strFiles = cCommon.ReduceStringArray(m_strFiles, strFile);
                        iIndex = 0;
                        continue;
                    }
                    else if (result == DialogResult.Yes) {
                        // Busy state: wait cursor on, the directory watcher stopped while output
                        // is written, and the progress bar set to 0.
                        m_cSysListView.FireWaitCursor(true);
                        m_cSysListView.LVStopWatcher();
                        m_cSysListView.FireProgressBar(false, 0);
                        // The total covers this one file, so its run goes from 0 to 100 percent.
                        m_lCryptSizeTotal = m_cSysListView.LVGetItemSize(strFile);
                        m_lCryptSizeCurrent = 0;
                        m_lPercent = 0;
                        // On failure the loop ends with the watcher stopped; the constructor
                        // restarts it afterwards.
                        if (fi.Exists && cDlgCrypt_setEncrypt(fi) == false) {
                            break;
                        }
                        // A handled file is passed to ReduceStringArray so that a later all-file
                        // run does not process it again.
                        m_strFiles = cCommon.ReduceStringArray(m_strFiles, strFile);
                        m_cSysListView.LVStartWatcher();
                        m_cSysListView.FireWaitCursor(false);
                        continue;
                    }
                    else if (result == DialogResult.OK) {
                        m_cSysListView.FireWaitCursor(true);
                        m_cSysListView.LVStopWatcher();
                        m_cSysListView.FireProgressBar(false, 0);
                        // The total covers every remaining file, matching the shared running sum
                        // in cryptMethod_OnProgressBar.
                        m_lCryptSizeTotal = m_cSysListView.LVGetItemTotalSize(m_strFiles);
                        m_lCryptSizeCurrent = 0;
                        m_lPercent = 0;
                        iIndex--;
                        // Processes the current m_strFiles, which may be shorter than the starting
                        // list, and stops at the first file that fails.
                        foreach (string strFileIn in m_strFiles) {
                            iIndex++;
                            FileInfo fiIn = new FileInfo(strFileIn);
                            if (fiIn.Exists && cDlgCrypt_setEncrypt(fiIn) == false) {
                                break;
                            }
                        }
                        m_cSysListView.LVStartWatcher();
                        m_cSysListView.FireWaitCursor(false);
                        // An all-file run always ends the prompt loop, whatever its outcome.
                        break;
                    }
                    else if (result == DialogResult.Retry) {
                        // Same steps as the single-file encrypt branch, but decrypting.
                        m_cSysListView.FireWaitCursor(true);
                        m_cSysListView.LVStopWatcher();
                        m_cSysListView.FireProgressBar(false, 0);
                        m_lCryptSizeTotal = m_cSysListView.LVGetItemSize(strFile);
                        m_lCryptSizeCurrent = 0;
                        m_lPercent = 0;
                        if (fi.Exists && cDlgCrypt_setDecrypt(fi) == false) {
                            break;
                        }
                        m_strFiles = cCommon.ReduceStringArray(m_strFiles, strFile);
                        m_cSysListView.LVStartWatcher();
                        m_cSysListView.FireWaitCursor(false);
                        continue;
                    }
                    else if (result == DialogResult.Ignore) {
                        // Same steps as the all-file encrypt branch, but decrypting each remaining
                        // file.
                        m_cSysListView.FireWaitCursor(true);
                        m_cSysListView.LVStopWatcher();
                        m_cSysListView.FireProgressBar(false, 0);
                        m_lCryptSizeTotal = m_cSysListView.LVGetItemTotalSize(m_strFiles);
                        m_lCryptSizeCurrent = 0;
                        m_lPercent = 0;
                        iIndex--;
                        foreach (string strFileIn in m_strFiles) {
                            iIndex++;
                            FileInfo fiIn = new FileInfo(strFileIn);
                            if (fiIn.Exists && cDlgCrypt_setDecrypt(fiIn) == false) {
                                break;
                            }
                        }
                        m_cSysListView.LVStartWatcher();
                        m_cSysListView.FireWaitCursor(false);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Method for 'DES' key field activation
        /// </summary>
        /// <param name="sender">Parent object</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonDES_CheckedChanged(object sender, EventArgs e) {
            // MaxLength only limits typing, so text already in the box is cut here: a 10-character
            // key keeps its first 8. The handler does not read Checked, so it also runs when this
            // button is being cleared.
            txtKeyDES.MaxLength = 8;
            if (txtKeyDES.Text.Length > txtKeyDES.MaxLength) {
                txtKeyDES.Text = txtKeyDES.Text.Substring(0, txtKeyDES.MaxLength);
            }
            txtKeyDES.Enabled = true;
            txtKeyRC2.Enabled = false;
            txtKeyTDES.Enabled = false;
            txtKeyAES.Enabled = false;
            txtKeyDES.Focus();
        }

        /// <summary>
        /// Method for 'RC2' key field activation
        /// </summary>
        /// <param name="sender">Parent object</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonRC2_CheckedChanged(object sender, EventArgs e) {
            // Same as the DES handler with a 16-character limit; only the RC2 box stays enabled.
            txtKeyRC2.MaxLength = 16;
            if (txtKeyRC2.Text.Length > txtKeyRC2.MaxLength) {
                txtKeyRC2.Text = txtKeyRC2.Text.Substring(0, txtKeyRC2.MaxLength);
            }
            txtKeyDES.Enabled = false;
            txtKeyRC2.Enabled = true;
            txtKeyTDES.Enabled = false;
            txtKeyAES.Enabled = false;
            txtKeyRC2.Focus();
        }

        /// <summary>
        /// Method for 'TDES' key field activation
        /// </summary>
        /// <param name="sender">Parent object</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonTDES_CheckedChanged(object sender, EventArgs e) {
            // Same as the DES handler with a 24-character limit; only the TDES box stays enabled.
            txtKeyTDES.MaxLength = 24;
            if (txtKeyTDES.Text.Length > txtKeyTDES.MaxLength) {
                txtKeyTDES.Text = txtKeyTDES.Text.Substring(0, txtKeyTDES.MaxLength);
            }
            txtKeyDES.Enabled = false;
            txtKeyRC2.Enabled = false;
            txtKeyTDES.Enabled = true;
            txtKeyAES.Enabled = false;
            txtKeyTDES.Focus();
        }

        /// <summary>
        /// Method for 'AES' key field activation
        /// </summary>
        /// <param name="sender">Parent object</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonAES_CheckedChanged(object sender, EventArgs e) {
            // Same as the DES handler with a 32-character limit; only the AES box stays enabled.
            txtKeyAES.MaxLength = 32;
            if (txtKeyAES.Text.Length > txtKeyAES.MaxLength) {
                txtKeyAES.Text = txtKeyAES.Text.Substring(0, txtKeyAES.MaxLength);
            }
            txtKeyDES.Enabled = false;
            txtKeyRC2.Enabled = false;
            txtKeyTDES.Enabled = false;
            txtKeyAES.Enabled = true;
            txtKeyAES.Focus();
        }

        /// <summary>
        /// Using corresponding method for file encrypting
        /// </summary>
        /// <param name="fi">File information instance</param>
        /// <returns>True after file has been encrypted successfully</returns>
        private bool cDlgCrypt_setEncrypt(FileInfo fi) {
            // If no radio button is checked, no call is made and the result stays false, so the
            // caller stops its loop.
            bool bResult = false;
            string strMessage = "";
            // Status message sent before the call; the error report below uses true as the second
            // argument instead.
            m_cSysListView.FireMessageHandler(Resourcen.strEncrypting + " " + fi.Name, false);
            if (radioButtonDES.Checked == true) {
                // The output goes next to the source with ".enc" appended, e.g. a.txt to
                // a.txt.enc. The key text is passed exactly as typed.
                bResult = cryptMethod.DES_Encrypt(fi.FullName, fi.FullName + ".enc", out strMessage, txtKeyDES.Text);
            }
            if (radioButtonRC2.Checked == true) {
                bResult = cryptMethod.RC2_Encrypt(fi.FullName, fi.FullName + ".enc", out strMessage, txtKeyRC2.Text);
            }
            if (radioButtonTDES.Checked == true) {
                bResult = cryptMethod.TDES_Encrypt(fi.FullName, fi.FullName + ".enc", out strMessage, txtKeyTDES.Text);
            }
            if (radioButtonAES.Checked == true) {
                bResult = cryptMethod.AES_Encrypt(fi.FullName, fi.FullName + ".enc", out strMessage, txtKeyAES.Text);
            }
           
            // On success both paths go to cCommon.SetDateTimeAttributes and a refresh is flagged;
            // on failure the message from the crypt call is shown.
            if (bResult) {
                cCommon.SetDateTimeAttributes(fi.FullName, fi.FullName + ".enc");
                m_bRefreshNeeded = true;
            }
            else {
                m_cSysListView.FireMessageHandler(strMessage, true);
            }
            return bResult;
        }

        /// <summary>
        /// Using corresponding method for file decrypting
        /// </summary>
        /// <param name="fi">File information instance</param>
        /// <returns>True after file has been decrypted successfully</returns>
        private bool cDlgCrypt_setDecrypt(FileInfo fi) {
            // Mirrors cDlgCrypt_setEncrypt but calls the decrypt methods, writing to the source
            // name plus ".dec", e.g. a.txt.enc to a.txt.enc.dec.
            bool bResult = false;
            string strMessage = "";
            m_cSysListView.FireMessageHandler(Resourcen.strDecrypting + " " + fi.Name, false);
            if (radioButtonDES.Checked == true) {
                bResult = cryptMethod.DES_Decrypt(fi.FullName, fi.FullName + ".dec", out strMessage, txtKeyDES.Text);
            }
            if (radioButtonRC2.Checked == true) {
                bResult = cryptMethod.RC2_Decrypt(fi.FullName, fi.FullName + ".dec", out strMessage, txtKeyRC2.Text);
            }
            if (radioButtonTDES.Checked == true) {
                bResult = cryptMethod.TDES_Decrypt(fi.FullName, fi.FullName + ".dec", out strMessage, txtKeyTDES.Text);
            }
            if (radioButtonAES.Checked == true) {
                bResult = cryptMethod.AES_Decrypt(fi.FullName, fi.FullName + ".dec", out strMessage, txtKeyAES.Text);
            }
            
            if (bResult) {
                cCommon.SetDateTimeAttributes(fi.FullName, fi.FullName + ".dec");
                m_bRefreshNeeded = true;
            }
            else {
                m_cSysListView.FireMessageHandler(strMessage, true);
            }
            return bResult;
        }

        /// <summary>
        /// Method for updating progress bar
        /// </summary>
        /// <param name="nBlockSize">Long number indicating block size</param>
        private void cryptMethod_OnProgressBar(long nBlockSize) {
            // Integer division of the running sum: with a 2000-byte total and 512-byte blocks, the
            // first call gives 512*100/2000 = 25 and the second gives 1024*100/2000 = 51.
            m_lCryptSizeCurrent += nBlockSize;
            long lPercent = m_lCryptSizeCurrent * 100 / m_lCryptSizeTotal;
            // Only a rise is sent, so repeated equal values do not redraw the bar; the value is
            // clamped at 100 in case the summed blocks pass the total.
            if (lPercent > m_lPercent) {
                m_lPercent = lPercent;
                if (m_lPercent > 100) {
                    m_lPercent = 100;
                }
                m_cSysListView.FireProgressBar(false, (int)m_lPercent);
            }
        }

    }
}
