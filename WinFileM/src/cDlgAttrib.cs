/*
 * Lets the user view and change the read-only, hidden, system and archive attributes of a list of
 * files and folders, with one modal prompt per item. The constructor stops the list view's watcher
 * and runs cDlgAttribInitialize, which loads each item's attributes into the check boxes and shows
 * the form. It then restarts the watcher and requests one refresh if any attribute was written.
 * The button pressed decides the flow: Yes applies the boxes to the current item, All applies them
 * to every item still pending, No skips the item and Cancel stops. Both setter overloads read the
 * shared check-box state and set m_bRefreshNeeded only when they write a change.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WinFileM
{
	public class cDlgAttrib : System.Windows.Forms.Form
	{
		/// <summary>
		/// The four buttons end each modal prompt through their DialogResult values, Cancel, No, OK
		/// and Yes, which cDlgAttribInitialize maps to stop, skip, apply to all pending items and
		/// apply to this item.
		/// </summary>
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnNo;
		private System.Windows.Forms.Button btnAll;
		private System.Windows.Forms.Button btnYes;
    private System.Windows.Forms.GroupBox grpBox1;
    private System.Windows.Forms.Label lblFile;
    private System.Windows.Forms.Label lblDirectory;
    private System.Windows.Forms.GroupBox grpBox2;
    private CheckBox chkboxArchive;
    private CheckBox chkboxHidden;
    private CheckBox chkboxSystem;
    private CheckBox chkboxReadOnly;
    private GroupBox grpBox3;
    private CheckBox chkboxEncrypted;
    private CheckBox chkboxCompressed;
    private GroupBox grpSubdirectories;
    private CheckBox chkboxSubdirectories;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private cSysListView m_cSysListView;
    /// <summary>
    /// Holds the items still pending; entries answered with Yes or No are removed, so All reaches
    /// only what is left, including the item on screen.
    /// </summary>
    private string[] m_strFiles;
    /// <summary>
    /// Set by either setter when it writes changed attributes, and read once by the constructor
    /// after the loop to decide on a refresh.
    /// </summary>
    private bool     m_bRefreshNeeded;

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer components are released only on explicit disposal; the base class runs
			// in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( cDlgAttrib ) );
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.btnAll = new System.Windows.Forms.Button();
			this.btnYes = new System.Windows.Forms.Button();
			this.grpBox1 = new System.Windows.Forms.GroupBox();
			this.lblFile = new System.Windows.Forms.Label();
			this.lblDirectory = new System.Windows.Forms.Label();
			this.grpBox2 = new System.Windows.Forms.GroupBox();
			this.chkboxArchive = new System.Windows.Forms.CheckBox();
			this.chkboxHidden = new System.Windows.Forms.CheckBox();
			this.chkboxSystem = new System.Windows.Forms.CheckBox();
			this.chkboxReadOnly = new System.Windows.Forms.CheckBox();
			this.grpBox3 = new System.Windows.Forms.GroupBox();
			this.chkboxEncrypted = new System.Windows.Forms.CheckBox();
			this.chkboxCompressed = new System.Windows.Forms.CheckBox();
			this.grpSubdirectories = new System.Windows.Forms.GroupBox();
			this.chkboxSubdirectories = new System.Windows.Forms.CheckBox();
			this.grpBox1.SuspendLayout();
			this.grpBox2.SuspendLayout();
			this.grpBox3.SuspendLayout();
			this.grpSubdirectories.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources( this.btnCancel, "btnCancel" );
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnNo
			// 
			resources.ApplyResources( this.btnNo, "btnNo" );
			this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btnNo.Name = "btnNo";
			this.btnNo.UseVisualStyleBackColor = true;
			// 
			// btnAll
			// 
			resources.ApplyResources( this.btnAll, "btnAll" );
			this.btnAll.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnAll.Name = "btnAll";
			this.btnAll.UseVisualStyleBackColor = true;
			// 
			// btnYes
			// 
			resources.ApplyResources( this.btnYes, "btnYes" );
			this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnYes.Name = "btnYes";
			this.btnYes.UseVisualStyleBackColor = true;
			// 
			// grpBox1
			// 
			resources.ApplyResources( this.grpBox1, "grpBox1" );
			this.grpBox1.Controls.Add( this.lblFile );
			this.grpBox1.Controls.Add( this.lblDirectory );
			this.grpBox1.Name = "grpBox1";
			this.grpBox1.TabStop = false;
			// 
			// lblFile
			// 
			resources.ApplyResources( this.lblFile, "lblFile" );
			this.lblFile.AutoEllipsis = true;
			this.lblFile.Name = "lblFile";
			// 
			// lblDirectory
			// 
			resources.ApplyResources( this.lblDirectory, "lblDirectory" );
			this.lblDirectory.AutoEllipsis = true;
			this.lblDirectory.Name = "lblDirectory";
			// 
			// grpBox2
			// 
			resources.ApplyResources( this.grpBox2, "grpBox2" );
			this.grpBox2.Controls.Add( this.chkboxArchive );
			this.grpBox2.Controls.Add( this.chkboxHidden );
			this.grpBox2.Controls.Add( this.chkboxSystem );
			this.grpBox2.Controls.Add( this.chkboxReadOnly );
			this.grpBox2.Name = "grpBox2";
			this.grpBox2.TabStop = false;
			// 
			// chkboxArchive
			// 
			resources.ApplyResources( this.chkboxArchive, "chkboxArchive" );
			this.chkboxArchive.Name = "chkboxArchive";
			this.chkboxArchive.ThreeState = true;
			this.chkboxArchive.UseVisualStyleBackColor = true;
			// 
			// chkboxHidden
			// 
			resources.ApplyResources( this.chkboxHidden, "chkboxHidden" );
			this.chkboxHidden.Name = "chkboxHidden";
			this.chkboxHidden.UseVisualStyleBackColor = true;
			// 
			// chkboxSystem
			// 
			resources.ApplyResources( this.chkboxSystem, "chkboxSystem" );
			this.chkboxSystem.Name = "chkboxSystem";
			this.chkboxSystem.UseVisualStyleBackColor = true;
			// 
			// chkboxReadOnly
			// 
			resources.ApplyResources( this.chkboxReadOnly, "chkboxReadOnly" );
			this.chkboxReadOnly.Name = "chkboxReadOnly";
			this.chkboxReadOnly.UseVisualStyleBackColor = true;
			// 
			// grpBox3
			// 
			resources.ApplyResources( this.grpBox3, "grpBox3" );
			this.grpBox3.Controls.Add( this.chkboxEncrypted );
			this.grpBox3.Controls.Add( this.chkboxCompressed );
			this.grpBox3.Name = "grpBox3";
			this.grpBox3.TabStop = false;
			// 
			// chkboxEncrypted
			// 
			resources.ApplyResources( this.chkboxEncrypted, "chkboxEncrypted" );
			this.chkboxEncrypted.Name = "chkboxEncrypted";
			this.chkboxEncrypted.UseVisualStyleBackColor = true;
			this.chkboxEncrypted.Click += new System.EventHandler( this.chkboxEncrypted_Click );
			// 
			// chkboxCompressed
			// 
			resources.ApplyResources( this.chkboxCompressed, "chkboxCompressed" );
			this.chkboxCompressed.Name = "chkboxCompressed";
			this.chkboxCompressed.UseVisualStyleBackColor = true;
			this.chkboxCompressed.Click += new System.EventHandler( this.chkboxCompressed_Click );
			// 
			// grpSubdirectories
			// 
			resources.ApplyResources( this.grpSubdirectories, "grpSubdirectories" );
			this.grpSubdirectories.Controls.Add( this.chkboxSubdirectories );
			this.grpSubdirectories.Name = "grpSubdirectories";
			this.grpSubdirectories.TabStop = false;
			// 
			// chkboxSubdirectories
			// 
			resources.ApplyResources( this.chkboxSubdirectories, "chkboxSubdirectories" );
			this.chkboxSubdirectories.Name = "chkboxSubdirectories";
			this.chkboxSubdirectories.UseVisualStyleBackColor = true;
			this.chkboxSubdirectories.Click += new System.EventHandler( this.chkboxSubdirectories_Click );
			// 
			// cDlgAttrib
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add( this.grpSubdirectories );
			this.Controls.Add( this.grpBox3 );
			this.Controls.Add( this.grpBox2 );
			this.Controls.Add( this.grpBox1 );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnNo );
			this.Controls.Add( this.btnAll );
			this.Controls.Add( this.btnYes );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "cDlgAttrib";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.grpBox1.ResumeLayout( false );
			this.grpBox1.PerformLayout();
			this.grpBox2.ResumeLayout( false );
			this.grpBox2.PerformLayout();
			this.grpBox3.ResumeLayout( false );
			this.grpBox3.PerformLayout();
			this.grpSubdirectories.ResumeLayout( false );
			this.grpSubdirectories.PerformLayout();
			this.ResumeLayout( false );

		}
		#endregion

		public cDlgAttrib(cSysListView cSysListView, string[] strFiles)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

      m_cSysListView = cSysListView;
      // All the work, including every ShowDialog call, happens inside the constructor, so it is
      // finished by the time the caller gets the object.
      m_cSysListView.LVStopWatcher();

      m_strFiles = strFiles;
      cDlgAttribInitialize();

      m_cSysListView.LVStartWatcher();
      if (m_bRefreshNeeded) {
        m_cSysListView.FireRefreshNeeded();
      }
		}
		
    private void cDlgAttribInitialize() {
      int      i = 0;
      FileInfo fi;
      DirectoryInfo di;
      DialogResult result;

      // The foreach keeps walking the array it started with, even though m_strFiles is reassigned
      // inside the loop.
      foreach (string str in m_strFiles) {
        // The length is read from the reduced field, so All is disabled once a single item
        // remains. With three items, after Yes on the first and No on the second, the third prompt
        // offers only Yes, No and Cancel, and Enter means Yes.
        if (m_strFiles.GetLength(0) < 2) {
          this.AcceptButton = btnYes;
          btnAll.Enabled = false;
        }
        else {
          this.AcceptButton = btnAll;
          btnAll.Enabled = true;
        }
        i ++;
        fi = new FileInfo(str);
        di = new DirectoryInfo(str);
        // Paths that exist neither as a file nor as a folder are passed over without a prompt.
        if (fi.Exists || di.Exists) {
          if (fi.Exists) {
            grpBox1.Text = Resourcen.strFile;
            lblDirectory.Text = fi.DirectoryName;
            lblFile.Text = fi.Name;
            cDlgAttrib_getAttributes(fi);
          }
          if (di.Exists) {
            grpBox1.Text = Resourcen.strFolder;
            // A root folder has no parent, so its own full name is shown instead.
            lblDirectory.Text = di.Parent != null ? di.Parent.FullName : di.FullName;
            lblFile.Text = di.Name;
            cDlgAttrib_getAttributes(di);
          }
          // The same form is shown again for each item, so check-box states such as the
          // subdirectory choice and a mixed archive box carry over to the next prompt.
          result = this.ShowDialog();
          if (result == DialogResult.Cancel) {
            break;
          }
          if (result == DialogResult.No) {
            // Skipped items are dropped so that a later All leaves them untouched.
            m_strFiles = cCommon.ReduceStringArray(m_strFiles, str);
            i = 0;
          }
          else if (result == DialogResult.OK) {
            i --;
            // The first item that fails to be written stops the run, and the outer loop ends after
            // All in either case.
            foreach (string str2 in m_strFiles) {
              i ++;
              fi = new FileInfo(str2);
              if (fi.Exists) {
                if (! cDlgAttrib_setAttributes(fi)) {
                  break;
                }
              }
              di = new DirectoryInfo(str2);
              if (di.Exists) {
                if (! cDlgAttrib_setAttributes(di)) {
                  break;
                }
              }
            }
            break;
          }
          else if (result == DialogResult.Yes) {
            if (fi.Exists) {
              if (! cDlgAttrib_setAttributes(fi)) {
                break;
              }
            }
            if (di.Exists) {
              if (! cDlgAttrib_setAttributes(di)) {
                break;
              }
            }
            // Finished items are dropped so that a later All does not write them a second time.
            m_strFiles = cCommon.ReduceStringArray(m_strFiles, str);
          }
        }
      }
    }
    
    private void cDlgAttrib_getAttributes(DirectoryInfo di) {
      string str;
      
      // The flags enum prints as a comma-separated list of names; for example, "ReadOnly, Archive"
      // checks ReadOnly and Archive and clears the other boxes.
      str = di.Attributes.ToString();
      
      chkboxReadOnly.Checked = str.IndexOf("ReadOnly") >= 0;
      chkboxHidden.Checked = str.IndexOf("Hidden") >= 0;
      chkboxSystem.Checked = str.IndexOf("System") >= 0;
      if (str.IndexOf("Archive") >= 0) {
        chkboxArchive.Checked = true;
      }
      else if (chkboxArchive.CheckState != CheckState.Indeterminate) {
        chkboxArchive.Checked = false;
      }
      // Compressed and Encrypted are only displayed; the setters never write them.
      chkboxCompressed.Checked = str.IndexOf("Compressed") >= 0;
      chkboxEncrypted.Checked = str.IndexOf("Encrypted") >= 0;
    }
    
    private void cDlgAttrib_getAttributes(FileInfo fi) {
      string    str;

      // Uses the same mapping as the folder overload; for example, "Hidden, System" checks Hidden
      // and System.
      str = fi.Attributes.ToString();
      
      chkboxReadOnly.Checked = str.IndexOf("ReadOnly") >= 0;
      chkboxHidden.Checked = str.IndexOf("Hidden") >= 0;
      chkboxSystem.Checked = str.IndexOf("System") >= 0;
      if (str.IndexOf("Archive") >= 0) {
        chkboxArchive.Checked = true;
      }
      else if (chkboxArchive.CheckState != CheckState.Indeterminate) {
        chkboxArchive.Checked = false;
      }
      chkboxCompressed.Checked = str.IndexOf("Compressed") >= 0;
      chkboxEncrypted.Checked = str.IndexOf("Encrypted") >= 0;
    }
    
    private bool cDlgAttrib_setAttributes(DirectoryInfo di) {
      FileInfo[] fis;
      DirectoryInfo[] dis;
      
      // Contents are processed before the folder itself. Failures on children are reported, but
      // only the folder's own result is returned; a folder whose contents can't be read fails.
      try {
        // The recursion covers the whole tree below the folder, and each file and folder takes the
        // same check-box values.
        if (chkboxSubdirectories.Checked) {
          fis = di.GetFiles();
          foreach (FileInfo fi in fis) {
            cDlgAttrib_setAttributes(fi);
          }
          dis = di.GetDirectories();
          foreach (DirectoryInfo di2 in dis) {
            cDlgAttrib_setAttributes(di2);
          }
        }

        FileAttributes fa;
        
        fa = di.Attributes;        
        // remove all flagged attributes
        fa = fa & ~FileAttributes.ReadOnly & ~FileAttributes.Hidden & ~FileAttributes.System & ~FileAttributes.Archive;
        // set readonly attribute
        if (chkboxReadOnly.Checked) {
          fa = fa | FileAttributes.ReadOnly;
        }
        // set hidden attribute
        if (chkboxHidden.Checked) {
          fa = fa | FileAttributes.Hidden;
        }
        // set system attribute
        if (chkboxSystem.Checked) {
          fa = fa | FileAttributes.System;
        }
        // set archive attribute; a mixed box keeps the folder's own
        if (chkboxArchive.CheckState == CheckState.Indeterminate) {
          fa = fa | (di.Attributes & FileAttributes.Archive);
        }
        else if (chkboxArchive.Checked) {
          fa = fa | FileAttributes.Archive;
        }
        // Writing only on a real change keeps m_bRefreshNeeded false when nothing differs.
        if (fa != di.Attributes) {
          di.Attributes = fa;
          m_bRefreshNeeded = true;
        }
        return true;
      }
      catch (Exception e) {
        // The message goes to the list view's handler, and returning false makes the caller stop
        // applying to further items.
        m_cSysListView.FireMessageHandler(e.Message, true);
        return false;
      }
    }
    
    private bool cDlgAttrib_setAttributes(FileInfo fi) {
      try {
        FileAttributes fa;
        
        // For example, a file with Hidden and Archive, with only the ReadOnly box checked and the
        // archive box clear, ends up ReadOnly alone. Flags outside the four, such as Compressed,
        // pass through unchanged.
        fa = fi.Attributes;
        // remove all flagged attributes
        fa = fa & ~FileAttributes.ReadOnly & ~FileAttributes.Hidden & ~FileAttributes.System & ~FileAttributes.Archive;
        // set readonly attribute
        if (chkboxReadOnly.Checked) {
          fa = fa | FileAttributes.ReadOnly;
        }
        // set hidden attribute
        if (chkboxHidden.Checked) {
          fa = fa | FileAttributes.Hidden;
        }
        // set system attribute
        if (chkboxSystem.Checked) {
          fa = fa | FileAttributes.System;
        }
        // set archive attribute; a mixed box keeps the file's own
        if (chkboxArchive.CheckState == CheckState.Indeterminate) {
          // Taking the file's own bit leaves each file in a recursive run with its archive state
          // as it was.
          fa = fa | (fi.Attributes & FileAttributes.Archive);
        }
        else if (chkboxArchive.Checked) {
          fa = fa | FileAttributes.Archive;
        }
        if (fa != fi.Attributes) {
          fi.Attributes = fa;
          m_bRefreshNeeded = true;
        }
        return true;
      }
      catch (Exception e) {
        m_cSysListView.FireMessageHandler(e.Message, true);
        return false;
      }
    }

    private void chkboxCompressed_Click(object sender, System.EventArgs e) {
      // The check box has already toggled itself by the time Click is raised, so inverting it
      // again keeps the box showing the loaded state.
      chkboxCompressed.Checked = ! chkboxCompressed.Checked;
    }

    private void chkboxEncrypted_Click(object sender, System.EventArgs e) {
      // As with Compressed, the click is reverted, so encryption cannot be changed from this
      // dialog.
      chkboxEncrypted.Checked = ! chkboxEncrypted.Checked;
    }

    private void chkboxSubdirectories_Click(object sender, System.EventArgs e) {
      // With subdirectories on, the archive box goes mixed so that each item keeps its own archive
      // flag unless the user picks a value; turning subdirectories off clears the box to
      // unchecked.
      if (chkboxSubdirectories.Checked) {
        chkboxArchive.CheckState = CheckState.Indeterminate;
      }
      else {
        chkboxArchive.CheckState = CheckState.Unchecked;
      }
    }

	}
}
