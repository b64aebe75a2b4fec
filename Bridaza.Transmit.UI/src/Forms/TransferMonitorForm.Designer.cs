namespace Bridaza.Transmit.UI.Forms
{
    partial class TransferMonitorForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvTasks = new System.Windows.Forms.ListView();
            this.colSystem = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.colProgress = new System.Windows.Forms.ColumnHeader();
            this.colUnprocess = new System.Windows.Forms.ColumnHeader();
            this.colProcess = new System.Windows.Forms.ColumnHeader();
            this.colTotal = new System.Windows.Forms.ColumnHeader();
            this.colLastMessage = new System.Windows.Forms.ColumnHeader();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.txtMessages = new System.Windows.Forms.TextBox();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lvTasks
            // 
            this.lvTasks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSystem,
            this.colType,
            this.colStatus,
            this.colProgress,
            this.colUnprocess,
            this.colProcess,
            this.colTotal,
            this.colLastMessage});
            this.lvTasks.FullRowSelect = true;
            this.lvTasks.HideSelection = false;
            this.lvTasks.Location = new System.Drawing.Point(8, 8);
            this.lvTasks.MultiSelect = false;
            this.lvTasks.Name = "lvTasks";
            this.lvTasks.Size = new System.Drawing.Size(660, 200);
            this.lvTasks.TabIndex = 0;
            this.lvTasks.View = System.Windows.Forms.View.Details;
            // 
            // column headers
            // 
            this.colSystem.Text = "系统";
            this.colSystem.Width = 90;
            this.colType.Text = "类型";
            this.colType.Width = 45;
            this.colStatus.Text = "状态";
            this.colStatus.Width = 60;
            this.colProgress.Text = "进度";
            this.colProgress.Width = 45;
            this.colUnprocess.Text = "待处理";
            this.colUnprocess.Width = 50;
            this.colProcess.Text = "已处理";
            this.colProcess.Width = 50;
            this.colTotal.Text = "累计";
            this.colTotal.Width = 45;
            this.colLastMessage.Text = "最新消息";
            this.colLastMessage.Width = 270;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(8, 216);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(80, 26);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "启动";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(96, 216);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(80, 26);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "停止";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(188, 218);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(480, 22);
            this.pbProgress.TabIndex = 3;
            // 
            // txtMessages
            // 
            this.txtMessages.Location = new System.Drawing.Point(8, 250);
            this.txtMessages.Multiline = true;
            this.txtMessages.Name = "txtMessages";
            this.txtMessages.ReadOnly = true;
            this.txtMessages.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtMessages.Size = new System.Drawing.Size(660, 172);
            this.txtMessages.TabIndex = 4;
            this.txtMessages.WordWrap = false;
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 1000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // TransferMonitorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(677, 430);
            this.Controls.Add(this.lvTasks);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.txtMessages);
            this.Name = "TransferMonitorForm";
            this.Text = "传输监控";
            this.Load += new System.EventHandler(this.TransferMonitorForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView lvTasks;
        private System.Windows.Forms.ColumnHeader colSystem;
        private System.Windows.Forms.ColumnHeader colType;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.ColumnHeader colProgress;
        private System.Windows.Forms.ColumnHeader colUnprocess;
        private System.Windows.Forms.ColumnHeader colProcess;
        private System.Windows.Forms.ColumnHeader colTotal;
        private System.Windows.Forms.ColumnHeader colLastMessage;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.TextBox txtMessages;
        private System.Windows.Forms.Timer refreshTimer;
    }
}
