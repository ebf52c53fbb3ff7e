/*
 * A modal progress dialog that runs a caller's thread and shows looping progress only when the
 * work takes longer than a second. Start launches the thread and waits up to 1000 ms. If the work
 * is not done by then, a helper on another thread drives a 500 ms timer that steps the progress
 * bar on the UI thread, joins the worker and then queues Close, while ShowDialog blocks the
 * caller. The button aborts the thread and closes the dialog, and the cursor shows wait from Shown
 * until FormClosed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Seagull.XpoDataAccess;
using Seagull.BtSystem.UI;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem;
using System.Threading;

namespace Seagull.DataViewer
{
	public class ThreadForm : DevExpress.XtraEditors.XtraForm
	{
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.ProgressBarControl progressBarControl1;
		private DevExpress.XtraEditors.SimpleButton simpleButton1;

        /// <summary>
        /// The work to run, given to the constructor and not started until Start.
        /// </summary>
        private Thread m_thread;
        /// <summary>
        /// Created by WaitForThread and disposed there when the work ends, or by the cancel button.
        /// </summary>
        private System.Threading.Timer  m_timer;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThreadForm));
            this.progressBarControl1 = new DevExpress.XtraEditors.ProgressBarControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBarControl1
            // 
            resources.ApplyResources(this.progressBarControl1, "progressBarControl1");
            this.progressBarControl1.Name = "progressBarControl1";
            this.progressBarControl1.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Continuous;
            // 
            // simpleButton1
            // 
            resources.ApplyResources(this.simpleButton1, "simpleButton1");
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // ThreadForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.progressBarControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ThreadForm";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ThreadForm_FormClosed);
            this.Shown += new System.EventHandler(this.ThreadForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl1.Properties)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		public ThreadForm(Thread thread)
		{
			//
			// Required for Windows Form Designer support
			// 
			InitializeComponent();
            m_thread = thread;
		}
        private delegate void DelegateUpdate();
        private void TimerCall(object state)
        {
            try
            {
                // Timer callbacks run on a pool thread, so the bar is updated through Invoke;
                // calls that fail once the form's handle is gone are ignored.
                Invoke(new DelegateUpdate(UpdateProgress));
            }
            catch
            {
                // do nothing
            }
        }
        private void UpdateProgress()
        {
            progressBarControl1.PerformStep();
            // Wraps to the minimum on reaching the maximum, so the bar loops for work of unknown
            // length.
            if (progressBarControl1.Position == progressBarControl1.Properties.Maximum)
            {
                progressBarControl1.Position = progressBarControl1.Properties.Minimum;
            }
            progressBarControl1.Update();
        }

        public void Start()
        {
            try
            {
                m_thread.Start();
                // Work done within a second returns without the dialog ever showing.
                if (m_thread.Join(1000))
                {
                    return;
                }
                DelegateUpdate waitForThread = new DelegateUpdate(WaitForThread);
                // WaitForThread runs on another thread because ShowDialog blocks this one until
                // the form closes.
                waitForThread.BeginInvoke(null, null);
                ShowDialog();
            }
            catch (Exception) { }
        }

        private void WaitForThread()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Create the Timer delegating to TimerCall every 1/2 second
                m_timer = new System.Threading.Timer(new TimerCallback(TimerCall), null,
                                                0, 500);
                // Wait until the task completes
                m_thread.Join();
                // kill the timer so it no longer runs
                if (Created)
                {
                    // Close is queued onto the UI thread, and only once the handle exists.
                    BeginInvoke(new DelegateUpdate(Close));
                }
                m_timer.Dispose();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception) { }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancel aborts the worker instead of waiting for it, and any error on the way is
                // ignored.
                m_thread.Abort();
                m_timer.Dispose();
                Close();
            }
            catch { }
        }

        private void ThreadForm_Shown(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // A task that ended before the handle existed could not queue Close in WaitForThread.
            if (!m_thread.IsAlive)
            {
                Close();
            }
        }

        private void ThreadForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }
	}
}
