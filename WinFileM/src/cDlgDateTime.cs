/*
 * A modal dialog that changes the creation, last-write and last-access times of a list of files
 * and folders, one item at a time. The constructor builds the controls and then runs the whole
 * prompt loop. For each path that exists, the loop loads the item's times into the pickers, shows
 * the dialog and acts on the button pressed: Yes applies to this item, No skips it, All applies to
 * every path still listed, and Cancel stops. New times come from the pickers, or, when the seconds
 * or hour options are set, from the item's own last-write time shifted and rounded. The setters
 * flag any write, and the constructor asks the list view to refresh once at the end.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinFileM
{
	/// <summary>
	/// Summary description for cDlgDateTime.
	/// </summary>
	public class cDlgDateTime : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Each button gets a DialogResult in InitializeComponent, so a click closes ShowDialog
		/// with Yes, No, OK (the All button) or Cancel, which cDlgDateTimeInitialize dispatches on.
		/// </summary>
		private System.Windows.Forms.Button btnYes;
		private System.Windows.Forms.Button btnNo;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox grpBox1;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label lblDirectory;
		private System.Windows.Forms.GroupBox grpBox2;
		private System.Windows.Forms.GroupBox grpModified;
		private System.Windows.Forms.DateTimePicker dateModified;
		private System.Windows.Forms.DateTimePicker timeModified;
		private System.Windows.Forms.GroupBox grpAccessed;
		private System.Windows.Forms.DateTimePicker timeAccessed;
		private System.Windows.Forms.DateTimePicker dateAccessed;
		private System.Windows.Forms.GroupBox grpCreated;
		private System.Windows.Forms.DateTimePicker timeCreated;
		private System.Windows.Forms.DateTimePicker dateCreated;
		/// <summary>
		/// radioButton1 adds one hour to the last-write time and radioButton2 subtracts one; either
		/// one, like chkboxSeconds, switches the setters from picker values to the item's own time.
		/// </summary>
		private System.Windows.Forms.GroupBox grpDaylightsavings;
		private System.Windows.Forms.GroupBox grpSeconds;
		private System.Windows.Forms.CheckBox chkboxSeconds;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.Button btnAll;
		private System.Windows.Forms.GroupBox grpSubdirectories;
		private System.Windows.Forms.CheckBox chkboxSubdirectories;

		/// <summary>
		/// Supplies the date format for the pickers and receives error messages and the refresh
		/// request.
		/// </summary>
		private cSysListView m_cSysListView;
		/// <summary>
		/// Paths still to process; answered items are taken out through cCommon.ReduceStringArray.
		/// </summary>
		private string[] m_strFiles;
		/// <summary>
		/// Set by the setters whenever a time or the read-only flag is written, and read once at
		/// the end of the constructor.
		/// </summary>
		private bool m_bRefreshNeeded;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Form Code
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cDlgDateTime));
			this.btnYes = new System.Windows.Forms.Button();
			this.btnAll = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpBox1 = new System.Windows.Forms.GroupBox();
			this.lblFile = new System.Windows.Forms.Label();
			this.lblDirectory = new System.Windows.Forms.Label();
			this.grpBox2 = new System.Windows.Forms.GroupBox();
			this.grpSubdirectories = new System.Windows.Forms.GroupBox();
			this.chkboxSubdirectories = new System.Windows.Forms.CheckBox();
			this.grpSeconds = new System.Windows.Forms.GroupBox();
			this.chkboxSeconds = new System.Windows.Forms.CheckBox();
			this.grpDaylightsavings = new System.Windows.Forms.GroupBox();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.grpAccessed = new System.Windows.Forms.GroupBox();
			this.timeAccessed = new System.Windows.Forms.DateTimePicker();
			this.dateAccessed = new System.Windows.Forms.DateTimePicker();
			this.grpCreated = new System.Windows.Forms.GroupBox();
			this.timeCreated = new System.Windows.Forms.DateTimePicker();
			this.dateCreated = new System.Windows.Forms.DateTimePicker();
			this.grpModified = new System.Windows.Forms.GroupBox();
			this.timeModified = new System.Windows.Forms.DateTimePicker();
			this.dateModified = new System.Windows.Forms.DateTimePicker();
			this.grpBox1.SuspendLayout();
			this.grpBox2.SuspendLayout();
			this.grpSubdirectories.SuspendLayout();
			this.grpSeconds.SuspendLayout();
			this.grpDaylightsavings.SuspendLayout();
			this.grpAccessed.SuspendLayout();
			this.grpCreated.SuspendLayout();
			this.grpModified.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnYes
			// 
			this.btnYes.AccessibleDescription = null;
			this.btnYes.AccessibleName = null;
			resources.ApplyResources(this.btnYes, "btnYes");
			this.btnYes.BackgroundImage = null;
			this.btnYes.DialogResult = DialogResult.Yes;
			this.btnYes.Font = null;
			this.btnYes.Name = "btnYes";
			this.btnYes.UseVisualStyleBackColor = true;
			// 
			// btnAll
			// 
			this.btnAll.AccessibleDescription = null;
			this.btnAll.AccessibleName = null;
			resources.ApplyResources(this.btnAll, "btnAll");
			this.btnAll.BackgroundImage = null;
			this.btnAll.DialogResult = DialogResult.OK;
			this.btnAll.Font = null;
			this.btnAll.Name = "btnAll";
			this.btnAll.UseVisualStyleBackColor = true;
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
			// grpBox2
			// 
			this.grpBox2.AccessibleDescription = null;
			this.grpBox2.AccessibleName = null;
			resources.ApplyResources(this.grpBox2, "grpBox2");
			this.grpBox2.BackgroundImage = null;
			this.grpBox2.Controls.Add(this.grpSubdirectories);
			this.grpBox2.Controls.Add(this.grpSeconds);
			this.grpBox2.Controls.Add(this.grpDaylightsavings);
			this.grpBox2.Controls.Add(this.grpAccessed);
			this.grpBox2.Controls.Add(this.grpCreated);
			this.grpBox2.Controls.Add(this.grpModified);
			this.grpBox2.Font = null;
			this.grpBox2.Name = "grpBox2";
			this.grpBox2.TabStop = false;
			// 
			// grpSubdirectories
			// 
			this.grpSubdirectories.AccessibleDescription = null;
			this.grpSubdirectories.AccessibleName = null;
			resources.ApplyResources(this.grpSubdirectories, "grpSubdirectories");
			this.grpSubdirectories.BackgroundImage = null;
			this.grpSubdirectories.Controls.Add(this.chkboxSubdirectories);
			this.grpSubdirectories.Font = null;
			this.grpSubdirectories.Name = "grpSubdirectories";
			this.grpSubdirectories.TabStop = false;
			// 
			// chkboxSubdirectories
			// 
			this.chkboxSubdirectories.AccessibleDescription = null;
			this.chkboxSubdirectories.AccessibleName = null;
			resources.ApplyResources(this.chkboxSubdirectories, "chkboxSubdirectories");
			this.chkboxSubdirectories.BackgroundImage = null;
			this.chkboxSubdirectories.Font = null;
			this.chkboxSubdirectories.Name = "chkboxSubdirectories";
			this.chkboxSubdirectories.UseVisualStyleBackColor = true;
			// 
			// grpSeconds
			// 
			this.grpSeconds.AccessibleDescription = null;
			this.grpSeconds.AccessibleName = null;
			resources.ApplyResources(this.grpSeconds, "grpSeconds");
			this.grpSeconds.BackgroundImage = null;
			this.grpSeconds.Controls.Add(this.chkboxSeconds);
			this.grpSeconds.Font = null;
			this.grpSeconds.Name = "grpSeconds";
			this.grpSeconds.TabStop = false;
			// 
			// chkboxSeconds
			// 
			this.chkboxSeconds.AccessibleDescription = null;
			this.chkboxSeconds.AccessibleName = null;
			resources.ApplyResources(this.chkboxSeconds, "chkboxSeconds");
			this.chkboxSeconds.BackgroundImage = null;
			this.chkboxSeconds.Font = null;
			this.chkboxSeconds.Name = "chkboxSeconds";
			this.chkboxSeconds.UseVisualStyleBackColor = true;
			this.chkboxSeconds.CheckedChanged += new System.EventHandler(this.chkboxSeconds_CheckedChanged);
			// 
			// grpDaylightsavings
			// 
			this.grpDaylightsavings.AccessibleDescription = null;
			this.grpDaylightsavings.AccessibleName = null;
			resources.ApplyResources(this.grpDaylightsavings, "grpDaylightsavings");
			this.grpDaylightsavings.BackgroundImage = null;
			this.grpDaylightsavings.Controls.Add(this.radioButton2);
			this.grpDaylightsavings.Controls.Add(this.radioButton1);
			this.grpDaylightsavings.Font = null;
			this.grpDaylightsavings.Name = "grpDaylightsavings";
			this.grpDaylightsavings.TabStop = false;
			// 
			// radioButton2
			// 
			this.radioButton2.AccessibleDescription = null;
			this.radioButton2.AccessibleName = null;
			resources.ApplyResources(this.radioButton2, "radioButton2");
			this.radioButton2.BackgroundImage = null;
			this.radioButton2.Font = null;
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.TabStop = true;
			this.radioButton2.UseVisualStyleBackColor = true;
			this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
			// 
			// radioButton1
			// 
			this.radioButton1.AccessibleDescription = null;
			this.radioButton1.AccessibleName = null;
			resources.ApplyResources(this.radioButton1, "radioButton1");
			this.radioButton1.BackgroundImage = null;
			this.radioButton1.Font = null;
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.TabStop = true;
			this.radioButton1.UseVisualStyleBackColor = true;
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			// 
			// grpAccessed
			// 
			this.grpAccessed.AccessibleDescription = null;
			this.grpAccessed.AccessibleName = null;
			resources.ApplyResources(this.grpAccessed, "grpAccessed");
			this.grpAccessed.BackgroundImage = null;
			this.grpAccessed.Controls.Add(this.timeAccessed);
			this.grpAccessed.Controls.Add(this.dateAccessed);
			this.grpAccessed.Font = null;
			this.grpAccessed.Name = "grpAccessed";
			this.grpAccessed.TabStop = false;
			// 
			// timeAccessed
			// 
			this.timeAccessed.AccessibleDescription = null;
			this.timeAccessed.AccessibleName = null;
			resources.ApplyResources(this.timeAccessed, "timeAccessed");
			this.timeAccessed.BackgroundImage = null;
			this.timeAccessed.CalendarFont = null;
			this.timeAccessed.CustomFormat = null;
			this.timeAccessed.Font = null;
			this.timeAccessed.Format = DateTimePickerFormat.Time;
			this.timeAccessed.Name = "timeAccessed";
			this.timeAccessed.ShowUpDown = true;
			// 
			// dateAccessed
			// 
			this.dateAccessed.AccessibleDescription = null;
			this.dateAccessed.AccessibleName = null;
			resources.ApplyResources(this.dateAccessed, "dateAccessed");
			this.dateAccessed.BackgroundImage = null;
			this.dateAccessed.CalendarFont = null;
			this.dateAccessed.CustomFormat = null;
			this.dateAccessed.Font = null;
			this.dateAccessed.Format = DateTimePickerFormat.Short;
			this.dateAccessed.Name = "dateAccessed";
			// 
			// grpCreated
			// 
			this.grpCreated.AccessibleDescription = null;
			this.grpCreated.AccessibleName = null;
			resources.ApplyResources(this.grpCreated, "grpCreated");
			this.grpCreated.BackgroundImage = null;
			this.grpCreated.Controls.Add(this.timeCreated);
			this.grpCreated.Controls.Add(this.dateCreated);
			this.grpCreated.Font = null;
			this.grpCreated.Name = "grpCreated";
			this.grpCreated.TabStop = false;
			// 
			// timeCreated
			// 
			this.timeCreated.AccessibleDescription = null;
			this.timeCreated.AccessibleName = null;
			resources.ApplyResources(this.timeCreated, "timeCreated");
			this.timeCreated.BackgroundImage = null;
			this.timeCreated.CalendarFont = null;
			this.timeCreated.CustomFormat = null;
			this.timeCreated.Font = null;
			this.timeCreated.Format = DateTimePickerFormat.Time;
			this.timeCreated.Name = "timeCreated";
			this.timeCreated.ShowUpDown = true;
			// 
			// dateCreated
			// 
			this.dateCreated.AccessibleDescription = null;
			this.dateCreated.AccessibleName = null;
			resources.ApplyResources(this.dateCreated, "dateCreated");
			this.dateCreated.BackgroundImage = null;
			this.dateCreated.CalendarFont = null;
			this.dateCreated.CustomFormat = null;
			this.dateCreated.Font = null;
			this.dateCreated.Format = DateTimePickerFormat.Short;
			this.dateCreated.Name = "dateCreated";
			// 
			// grpModified
			// 
			this.grpModified.AccessibleDescription = null;
			this.grpModified.AccessibleName = null;
			resources.ApplyResources(this.grpModified, "grpModified");
			this.grpModified.BackgroundImage = null;
			this.grpModified.Controls.Add(this.timeModified);
			this.grpModified.Controls.Add(this.dateModified);
			this.grpModified.Font = null;
			this.grpModified.Name = "grpModified";
			this.grpModified.TabStop = false;
			// 
			// timeModified
			// 
			this.timeModified.AccessibleDescription = null;
			this.timeModified.AccessibleName = null;
			resources.ApplyResources(this.timeModified, "timeModified");
			this.timeModified.BackgroundImage = null;
			this.timeModified.CalendarFont = null;
			this.timeModified.CustomFormat = null;
			this.timeModified.Font = null;
			this.timeModified.Format = DateTimePickerFormat.Time;
			this.timeModified.Name = "timeModified";
			this.timeModified.ShowUpDown = true;
			// 
			// dateModified
			// 
			this.dateModified.AccessibleDescription = null;
			this.dateModified.AccessibleName = null;
			resources.ApplyResources(this.dateModified, "dateModified");
			this.dateModified.BackgroundImage = null;
			this.dateModified.CalendarFont = null;
			this.dateModified.CustomFormat = null;
			this.dateModified.Font = null;
			this.dateModified.Format = DateTimePickerFormat.Short;
			this.dateModified.Name = "dateModified";
			// 
			// cDlgDateTime
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.grpBox2);
			this.Controls.Add(this.grpBox1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnNo);
			this.Controls.Add(this.btnAll);
			this.Controls.Add(this.btnYes);
			this.Font = null;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "cDlgDateTime";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.grpBox1.ResumeLayout(false);
			this.grpBox1.PerformLayout();
			this.grpBox2.ResumeLayout(false);
			this.grpSubdirectories.ResumeLayout(false);
			this.grpSubdirectories.PerformLayout();
			this.grpSeconds.ResumeLayout(false);
			this.grpSeconds.PerformLayout();
			this.grpDaylightsavings.ResumeLayout(false);
			this.grpDaylightsavings.PerformLayout();
			this.grpAccessed.ResumeLayout(false);
			this.grpCreated.ResumeLayout(false);
			this.grpModified.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region CAPI
		/// <summary>
		/// All prompting happens inside this constructor, so by the time it returns every item has
		/// been answered or the run was cancelled.
		/// </summary>
		public cDlgDateTime(cSysListView cSysListView, string[] strFiles)
		{
			InitializeComponent();
			m_cSysListView = cSysListView;
			// Must follow InitializeComponent, which set these pickers to Short format; they now
			// show dates in the list view's custom format.
			dateModified.Format = DateTimePickerFormat.Custom;
			dateModified.CustomFormat = m_cSysListView.strDateCustomFormat;
			dateCreated.Format = DateTimePickerFormat.Custom;
			dateCreated.CustomFormat = m_cSysListView.strDateCustomFormat;
			dateAccessed.Format = DateTimePickerFormat.Custom;
			dateAccessed.CustomFormat = m_cSysListView.strDateCustomFormat;
			m_strFiles = strFiles;
			cDlgDateTimeInitialize();
			// One refresh covers every change made during the whole run.
			if(m_bRefreshNeeded){m_cSysListView.FireRefreshNeeded();}
		}
		#endregion

		#region AUX
		private void cDlgDateTimeInitialize()
		{
			int iIndex = 0;
			// foreach holds the array it started with, so reassigning m_strFiles below does not
			// change which paths this loop visits; the reassigned array is only used by the All
			// pass.
			foreach(string strFile in m_strFiles)
			{
				// With a single path, Enter means Yes and All is disabled; otherwise Enter means
				// All.
				if(m_strFiles.GetLength(0) < 2) // if there is only one, the default should be 'yes'
				{
					AcceptButton = btnYes;
					btnAll.Enabled = false;
				}
				else
				{
					AcceptButton = btnAll;
					btnAll.Enabled = true;
				}

				iIndex++;
				FileInfo fi = new FileInfo(strFile);
				DirectoryInfo di = new DirectoryInfo(strFile);
				// Each path is tried both as a file and as a folder; a path that is neither is
				// skipped without showing the dialog.
				if(fi.Exists || di.Exists)
				{
					if(fi.Exists)
					{
						grpBox1.Text = Resourcen.strFile;
						lblDirectory.Text = fi.DirectoryName;
						lblFile.Text = fi.Name;
						cDlgDateTime_getDateTime(fi);
					}
					if(di.Exists)
					{
						grpBox1.Text = Resourcen.strFolder;
						lblDirectory.Text = di.Parent.FullName;
						lblFile.Text = di.Name;
						cDlgDateTime_getDateTime(di);
					}
					// do form
					DialogResult dr = ShowDialog();
					if(dr == DialogResult.Cancel)
					{
						break;
					}
					else
					{
						if(dr == DialogResult.No)
						{
							// The skipped path is dropped so a later All does not touch it.
							m_strFiles = cCommon.ReduceStringArray(m_strFiles,strFile);
							iIndex = 0;
						}
						else
						{
							if(dr == DialogResult.OK)
							{
								// The All pass walks the current m_strFiles, which still holds
								// this item but not those already answered; a failing setter ends
								// the pass.
								iIndex--;
								foreach(string strFile2 in m_strFiles)
								{
									iIndex++;
									FileInfo fi2 = new FileInfo(strFile2);
									if(fi2.Exists)
									{
										// In adjustment mode the pickers are refreshed from each
										// item before its times are set.
										if(chkboxSeconds.Checked || radioButton1.Checked || radioButton2.Checked)
										{
											cDlgDateTime_getDateTime(fi2);
										}
										if(!cDlgDateTime_setDateTime(fi2))
										{
											break;
										}
									}
									DirectoryInfo di2 = new DirectoryInfo(strFile2);
									if(di2.Exists)
									{
										if(chkboxSeconds.Checked || radioButton1.Checked || radioButton2.Checked)
										{
											cDlgDateTime_getDateTime(di2);
										}
										if(!cDlgDateTime_setDateTime(di2))
										{
											break;
										}
									}
								}
								// All finishes the run, so the outer loop ends as well.
								break;
							}
							else
							{
								if(dr == DialogResult.Yes)
								{
									// A failed write ends the run; the path is dropped only after
									// a successful write.
									if(fi.Exists && !cDlgDateTime_setDateTime(fi)){break;}
									if(di.Exists && !cDlgDateTime_setDateTime(di)){break;}
									m_strFiles = cCommon.ReduceStringArray(m_strFiles,strFile);
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Fills the pickers through their Text properties, using the current culture's short date
		/// and long time strings.
		/// </summary>
		private void cDlgDateTime_getDateTime(DirectoryInfo di)
		{
			dateCreated.Text = di.CreationTime.ToShortDateString();
			timeCreated.Text = di.CreationTime.ToLongTimeString();
			dateModified.Text = di.LastWriteTime.ToShortDateString();
			timeModified.Text = di.LastWriteTime.ToLongTimeString();
			dateAccessed.Text = di.LastAccessTime.ToShortDateString();
			timeAccessed.Text = di.LastAccessTime.ToLongTimeString();

		}

		private void cDlgDateTime_getDateTime(FileInfo fi)
		{
			dateCreated.Text = fi.CreationTime.ToShortDateString();
			timeCreated.Text = fi.CreationTime.ToLongTimeString();
			dateModified.Text = fi.LastWriteTime.ToShortDateString();
			timeModified.Text = fi.LastWriteTime.ToLongTimeString();
			dateAccessed.Text = fi.LastAccessTime.ToShortDateString();
			timeAccessed.Text = fi.LastAccessTime.ToLongTimeString();
		}

		/// <summary>
		/// Returns false after reporting an error, and true when every write succeeded.
		/// </summary>
		private bool cDlgDateTime_setDateTime(DirectoryInfo di)
		{
			DateTime dt;
			TimeSpan tsOneSecond = new TimeSpan(0, 0, 1);
			TimeSpan tsPlusOneHour = new TimeSpan(1,0,0);
			TimeSpan tsMinusOneHour = new TimeSpan(-1,0,0);
			try
			{
				// Files and subfolders are handled before the folder's own times; their results
				// are ignored, so a failure in one is reported but does not stop the rest.
				if(chkboxSubdirectories.Checked)
				{
					FileInfo[] fia = di.GetFiles();
					foreach(FileInfo fi in fia)
					{
						cDlgDateTime_setDateTime(fi);
					}
					DirectoryInfo[] dia = di.GetDirectories();
					foreach(DirectoryInfo dii in dia)
					{
						cDlgDateTime_setDateTime(dii);
					}
				}

				// Adjustment mode starts from the current last-write time; otherwise the time
				// picker's hours, minutes and seconds are added to the date picker's value.
				if(radioButton1.Checked || radioButton2.Checked || chkboxSeconds.Checked)
				{
					dt = di.LastWriteTime;
				}
				else
				{
					dt = dateModified.Value;
					TimeSpan newTime = new TimeSpan(timeModified.Value.Hour,timeModified.Value.Minute,timeModified.Value.Second);
					dt += newTime;
				}
				
				DateTime dt2 = dt;

				// FILETIME counts 100 ns units, the same as TimeSpan ticks, so a part second
				// rounds up, e.g. 20,000,003 becomes 30,000,003 and then 30,000,000.
				long lt = dt2.ToFileTime();
				if(lt % TimeSpan.TicksPerSecond != 0)
					{
					lt += TimeSpan.TicksPerSecond;
					lt = (lt / TimeSpan.TicksPerSecond) * TimeSpan.TicksPerSecond;
					dt2 = DateTime.FromFileTime(lt);
				}
				// Only the last-write time is shifted by an hour.
				if(radioButton1.Checked)
				{
					dt2 += tsPlusOneHour;
				}

				if(radioButton2.Checked)
				{
					dt2 += tsMinusOneHour;
				}

				if(chkboxSeconds.Checked)
				{
					// Odd seconds move up one, e.g. 10:15:07 becomes 10:15:08, so the last-write
					// time is always even after this step.
					if(dt2.Second % 2 != 0)
					{
						dt2 += tsOneSecond;
					}
				}

				// Writing only on change keeps the refresh flag false when nothing differs.
				if(dt2 != di.LastWriteTime)
				{
					di.LastWriteTime = dt2;
					m_bRefreshNeeded = true;
				}

				// In adjustment mode dt equals the current creation time, so the comparison below
				// finds no change and nothing is written.
				if(radioButton1.Checked || radioButton2.Checked || chkboxSeconds.Checked)
				{
					dt = di.CreationTime;
				}
				else
				{
					dt = dateCreated.Value;
					TimeSpan newTime = new TimeSpan(timeCreated.Value.Hour,timeCreated.Value.Minute,timeCreated.Value.Second);
					dt += newTime;
				}
				
				if(dt != di.CreationTime)
				{
					di.CreationTime = dt;
					m_bRefreshNeeded = true;
				}
			
				if(radioButton1.Checked || radioButton2.Checked || chkboxSeconds.Checked)
				{
					dt = di.LastAccessTime;
				}
				else
				{
					dt = dateAccessed.Value;
					TimeSpan newTime = new TimeSpan(timeAccessed.Value.Hour,timeAccessed.Value.Minute,timeAccessed.Value.Second);
					dt += newTime;
				}
				
				if(dt != di.LastAccessTime)
				{
					di.LastAccessTime = dt;
					m_bRefreshNeeded = true;
				}
				return true;
			}
			catch(Exception e)
			{
				// The message goes to the list view, and false makes the caller stop its loop.
				m_cSysListView.FireMessageHandler(e.Message,true);
				return false;
			}
		}

		/// <summary>
		/// Applies the same rules as the folder version, without recursion, and also handles the
		/// read-only flag.
		/// </summary>
		private bool cDlgDateTime_setDateTime(FileInfo fi)
		{
			DateTime dt;
			TimeSpan tsOneSecond = new TimeSpan(0,0,1);
			TimeSpan tsPlusOneHour = new TimeSpan(1,0,0);
			TimeSpan tsMinusOneHour = new TimeSpan(-1,0,0);
			bool bReadOnlyCleared = false;
			try
			{
				// The read-only flag is cleared so the time setters can write, and it is set again
				// after all three times, or after a failed one.
				string attributes = fi.Attributes.ToString();
				// The flag is detected by searching the attribute enum's name string for
				// "ReadOnly".
				if(attributes.IndexOf("ReadOnly") >= 0)
				{
					fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly;
					bReadOnlyCleared = true;
				}

				if(radioButton1.Checked || radioButton2.Checked || chkboxSeconds.Checked)
				{
					dt = fi.LastWriteTime;
				}
				else
				{
					dt = dateModified.Value;
					TimeSpan newTime = new TimeSpan(timeModified.Value.Hour,timeModified.Value.Minute,timeModified.Value.Second);
					dt += newTime;
				}
				
				DateTime dt2 = dt;

				long lt = dt2.ToFileTime();
				if(lt % TimeSpan.TicksPerSecond != 0)
				{
					lt += TimeSpan.TicksPerSecond;
					lt = (lt / TimeSpan.TicksPerSecond) * TimeSpan.TicksPerSecond;
					dt2 = DateTime.FromFileTime(lt);
				}
 
				if(radioButton1.Checked)
				{
					dt2 += tsPlusOneHour;
				}

				if(radioButton2.Checked)
				{
					dt2 += tsMinusOneHour;
				}

				if(chkboxSeconds.Checked)
				{
					if(dt2.Second % 2 != 0)
					{
						dt2 += tsOneSecond;
					}
				}

				if(dt2 != fi.LastWriteTime)
				{
					fi.LastWriteTime = dt2;
					m_bRefreshNeeded = true;
				}

				if(radioButton1.Checked || radioButton2.Checked || chkboxSeconds.Checked)
				{
					dt = fi.CreationTime;
				}
				else
				{
					dt = dateCreated.Value;
					TimeSpan newTime = new TimeSpan(timeCreated.Value.Hour,timeCreated.Value.Minute,timeCreated.Value.Second);
					dt += newTime;
				}
				
				if(dt != fi.CreationTime)
				{
					fi.CreationTime = dt;
					m_bRefreshNeeded = true;
				}

				if(radioButton1.Checked || radioButton2.Checked || chkboxSeconds.Checked)
				{
					dt = fi.LastAccessTime;
				}
				else
				{
					dt = dateAccessed.Value;
					TimeSpan newTime = new TimeSpan(timeAccessed.Value.Hour,timeAccessed.Value.Minute,timeAccessed.Value.Second);
					dt += newTime;
				}
				
				if(dt != fi.LastAccessTime)
				{
					fi.LastAccessTime = dt;
					m_bRefreshNeeded = true;
				}

				// The flag is set again even when no time changed, which also sets the refresh
				// flag.
				if(attributes.IndexOf("ReadOnly") >= 0)
				{
					fi.Attributes = fi.Attributes | FileAttributes.ReadOnly;
					m_bRefreshNeeded = true;
				}

				return true;
			}
			catch(Exception e)
			{
				// Only a flag this method cleared is restored, so a file that was writable stays
				// writable.
				if(bReadOnlyCleared)
				{
					fi.Attributes = fi.Attributes | FileAttributes.ReadOnly;
				}
				m_cSysListView.FireMessageHandler(e.Message,true);
				return false;
			}
		}
		#endregion

		#region UI
		/// <summary>
		/// All three handlers compute the same value: the pickers are disabled whenever any
		/// adjustment option is on, because then the setters ignore them.
		/// </summary>
		private void chkboxSeconds_CheckedChanged(object sender, System.EventArgs e) {
			bool bUnable = (chkboxSeconds.Checked || radioButton1.Checked || radioButton2.Checked);
			dateModified.Enabled = !bUnable;
			timeModified.Enabled = !bUnable;
			dateAccessed.Enabled = !bUnable;
			timeAccessed.Enabled = !bUnable;
			dateCreated.Enabled = !bUnable;
			timeCreated.Enabled = !bUnable;
		}

		private void radioButton1_CheckedChanged(object sender, System.EventArgs e) {
			bool bUnable = (chkboxSeconds.Checked || radioButton1.Checked || radioButton2.Checked);
			dateModified.Enabled = !bUnable;
			timeModified.Enabled = !bUnable;
			dateAccessed.Enabled = !bUnable;
			timeAccessed.Enabled = !bUnable;
			dateCreated.Enabled = !bUnable;
			timeCreated.Enabled = !bUnable;
		}

		private void radioButton2_CheckedChanged(object sender, System.EventArgs e) {
			bool bUnable = (chkboxSeconds.Checked || radioButton1.Checked || radioButton2.Checked);
			dateModified.Enabled = !bUnable;
			timeModified.Enabled = !bUnable;
			dateAccessed.Enabled = !bUnable;
			timeAccessed.Enabled = !bUnable;
			dateCreated.Enabled = !bUnable;
			timeCreated.Enabled = !bUnable;
		}
		#endregion
	}
}
