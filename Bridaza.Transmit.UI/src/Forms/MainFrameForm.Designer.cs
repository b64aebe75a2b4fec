namespace Bridaza.Transmit.UI.Forms
{
    partial class MainFrameForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrameForm));
            this.splitContainerContent = new System.Windows.Forms.SplitContainer();
            this.mBtnCustomDir = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.mBtnDemos = new System.Windows.Forms.Button();
            this.mBtnLogMonitor = new System.Windows.Forms.Button();
            this.mBtnUserSetting = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.mBtnCheckConfigOnce = new System.Windows.Forms.Button();
            this.mBtnTransferMonitor = new System.Windows.Forms.Button();
            this.lblEnviroment = new System.Windows.Forms.Label();
            this.splitContainerFrame = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerContent)).BeginInit();
            this.splitContainerContent.Panel1.SuspendLayout();
            this.splitContainerContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFrame)).BeginInit();
            this.splitContainerFrame.Panel1.SuspendLayout();
            this.splitContainerFrame.Panel2.SuspendLayout();
            this.splitContainerFrame.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerContent
            // 
            this.splitContainerContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerContent.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerContent.IsSplitterFixed = true;
            this.splitContainerContent.Location = new System.Drawing.Point(0, 0);
            this.splitContainerContent.Name = "splitContainerContent";
            // 
            // splitContainerContent.Panel1
            // 
            this.splitContainerContent.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.splitContainerContent.Panel1.Controls.Add(this.mBtnCustomDir);
            this.splitContainerContent.Panel1.Controls.Add(this.button1);
            this.splitContainerContent.Panel1.Controls.Add(this.mBtnDemos);
            this.splitContainerContent.Panel1.Controls.Add(this.mBtnLogMonitor);
            this.splitContainerContent.Panel1.Controls.Add(this.mBtnUserSetting);
            this.splitContainerContent.Panel1.Controls.Add(this.label2);
            this.splitContainerContent.Panel1.Controls.Add(this.mBtnCheckConfigOnce);
            this.splitContainerContent.Panel1.Controls.Add(this.mBtnTransferMonitor);
            this.splitContainerContent.Panel1.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // splitContainerContent.Panel2
            // 
            this.splitContainerContent.Panel2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.splitContainerContent.Panel2.Resize += new System.EventHandler(this.splitContainer2_Panel2_Resize);
            this.splitContainerContent.Size = new System.Drawing.Size(828, 430);
            this.splitContainerContent.SplitterDistance = 147;
            this.splitContainerContent.TabIndex = 0;
            // 
            // mBtnCustomDir
            // 
            this.mBtnCustomDir.Cursor = System.Windows.Forms.Cursors.Default;
            this.mBtnCustomDir.FlatAppearance.BorderSize = 0;
            this.mBtnCustomDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnCustomDir.ForeColor = System.Drawing.Color.Black;
            this.mBtnCustomDir.Location = new System.Drawing.Point(1, 147);
            this.mBtnCustomDir.Name = "mBtnCustomDir";
            this.mBtnCustomDir.Size = new System.Drawing.Size(143, 33);
            this.mBtnCustomDir.TabIndex = 1;
            this.mBtnCustomDir.Tag = "DIRECTORY_SETTING_FORM";
            this.mBtnCustomDir.Text = "报文目录";
            this.mBtnCustomDir.UseVisualStyleBackColor = true;
            this.mBtnCustomDir.Visible = false;
            this.mBtnCustomDir.Click += new System.EventHandler(this.SubFormButton_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 218);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(117, 33);
            this.button1.TabIndex = 3;
            this.button1.Tag = "DEMOS_FORM";
            this.button1.Text = "test";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // mBtnDemos
            // 
            this.mBtnDemos.Location = new System.Drawing.Point(13, 257);
            this.mBtnDemos.Name = "mBtnDemos";
            this.mBtnDemos.Size = new System.Drawing.Size(117, 33);
            this.mBtnDemos.TabIndex = 1;
            this.mBtnDemos.Tag = "DEMOS_FORM";
            this.mBtnDemos.Text = "Demos";
            this.mBtnDemos.UseVisualStyleBackColor = true;
            this.mBtnDemos.Visible = false;
            this.mBtnDemos.Click += new System.EventHandler(this.SubFormButton_Click);
            // 
            // mBtnLogMonitor
            // 
            this.mBtnLogMonitor.Cursor = System.Windows.Forms.Cursors.Default;
            this.mBtnLogMonitor.FlatAppearance.BorderSize = 0;
            this.mBtnLogMonitor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnLogMonitor.ForeColor = System.Drawing.Color.Black;
            this.mBtnLogMonitor.Location = new System.Drawing.Point(1, 108);
            this.mBtnLogMonitor.Name = "mBtnLogMonitor";
            this.mBtnLogMonitor.Size = new System.Drawing.Size(143, 33);
            this.mBtnLogMonitor.TabIndex = 1;
            this.mBtnLogMonitor.Tag = "LOG_MESSAGE_MONITOR_FORM";
            this.mBtnLogMonitor.Text = "查看日志";
            this.mBtnLogMonitor.UseVisualStyleBackColor = true;
            this.mBtnLogMonitor.Click += new System.EventHandler(this.SubFormButton_Click);
            // 
            // mBtnUserSetting
            // 
            this.mBtnUserSetting.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.mBtnUserSetting.FlatAppearance.BorderSize = 0;
            this.mBtnUserSetting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnUserSetting.ForeColor = System.Drawing.Color.Black;
            this.mBtnUserSetting.Location = new System.Drawing.Point(1, 3);
            this.mBtnUserSetting.Name = "mBtnUserSetting";
            this.mBtnUserSetting.Size = new System.Drawing.Size(143, 33);
            this.mBtnUserSetting.TabIndex = 0;
            this.mBtnUserSetting.Tag = "USER_SETTING_FORM";
            this.mBtnUserSetting.Text = "用户设置";
            this.mBtnUserSetting.UseVisualStyleBackColor = false;
            this.mBtnUserSetting.Click += new System.EventHandler(this.SubFormButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(107, 413);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "     ";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // mBtnCheckConfigOnce
            // 
            this.mBtnCheckConfigOnce.Cursor = System.Windows.Forms.Cursors.Default;
            this.mBtnCheckConfigOnce.FlatAppearance.BorderSize = 0;
            this.mBtnCheckConfigOnce.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnCheckConfigOnce.ForeColor = System.Drawing.Color.Black;
            this.mBtnCheckConfigOnce.Location = new System.Drawing.Point(1, 75);
            this.mBtnCheckConfigOnce.Name = "mBtnCheckConfigOnce";
            this.mBtnCheckConfigOnce.Size = new System.Drawing.Size(143, 33);
            this.mBtnCheckConfigOnce.TabIndex = 0;
            this.mBtnCheckConfigOnce.Tag = "CHECK_CONFIG_ONCE_FORM";
            this.mBtnCheckConfigOnce.Text = "一键检测";
            this.mBtnCheckConfigOnce.UseVisualStyleBackColor = true;
            this.mBtnCheckConfigOnce.Click += new System.EventHandler(this.SubFormButton_Click);
            // 
            // mBtnTransferMonitor
            // 
            this.mBtnTransferMonitor.Cursor = System.Windows.Forms.Cursors.Default;
            this.mBtnTransferMonitor.FlatAppearance.BorderSize = 0;
            this.mBtnTransferMonitor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnTransferMonitor.ForeColor = System.Drawing.Color.Black;
            this.mBtnTransferMonitor.Location = new System.Drawing.Point(1, 36);
            this.mBtnTransferMonitor.Name = "mBtnTransferMonitor";
            this.mBtnTransferMonitor.Size = new System.Drawing.Size(143, 33);
            this.mBtnTransferMonitor.TabIndex = 0;
            this.mBtnTransferMonitor.Tag = "TRANSFER_MONITOR_FORM";
            this.mBtnTransferMonitor.Text = "传输监控";
            this.mBtnTransferMonitor.UseVisualStyleBackColor = true;
            this.mBtnTransferMonitor.Click += new System.EventHandler(this.SubFormButton_Click);
            // 
            // lblEnviroment
            // 
            this.lblEnviroment.AutoSize = true;
            this.lblEnviroment.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnviroment.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.lblEnviroment.Location = new System.Drawing.Point(671, 16);
            this.lblEnviroment.Name = "lblEnviroment";
            this.lblEnviroment.Size = new System.Drawing.Size(53, 24);
            this.lblEnviroment.TabIndex = 0;
            this.lblEnviroment.Text = "v1.0";
            // 
            // splitContainerFrame
            // 
            this.splitContainerFrame.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerFrame.IsSplitterFixed = true;
            this.splitContainerFrame.Location = new System.Drawing.Point(0, 0);
            this.splitContainerFrame.Name = "splitContainerFrame";
            this.splitContainerFrame.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerFrame.Panel1
            // 
            this.splitContainerFrame.Panel1.AutoScroll = true;
            this.splitContainerFrame.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(139)))), ((int)(((byte)(230)))));
            this.splitContainerFrame.Panel1.BackgroundImage = global::Bridaza.Transmit.UI.Properties.Resources.rz_logo1;
            this.splitContainerFrame.Panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.splitContainerFrame.Panel1.Controls.Add(this.lblEnviroment);
            this.splitContainerFrame.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainerFrame_Panel1_Paint_1);
            // 
            // splitContainerFrame.Panel2
            // 
            this.splitContainerFrame.Panel2.Controls.Add(this.splitContainerContent);
            this.splitContainerFrame.Size = new System.Drawing.Size(828, 488);
            this.splitContainerFrame.SplitterDistance = 54;
            this.splitContainerFrame.TabIndex = 0;
            this.splitContainerFrame.TabStop = false;
            // 
            // MainFrameForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(828, 488);
            this.Controls.Add(this.splitContainerFrame);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainFrameForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "示例平台报文传输客户端 v1.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFrameForm_FormClosing);
            this.Load += new System.EventHandler(this.MainFrameForm_Load);
            this.splitContainerContent.Panel1.ResumeLayout(false);
            this.splitContainerContent.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerContent)).EndInit();
            this.splitContainerContent.ResumeLayout(false);
            this.splitContainerFrame.Panel1.ResumeLayout(false);
            this.splitContainerFrame.Panel1.PerformLayout();
            this.splitContainerFrame.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerFrame)).EndInit();
            this.splitContainerFrame.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainerContent;
        private System.Windows.Forms.Button mBtnCustomDir;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button mBtnDemos;
        private System.Windows.Forms.Button mBtnLogMonitor;
        private System.Windows.Forms.Button mBtnUserSetting;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button mBtnCheckConfigOnce;
        private System.Windows.Forms.Button mBtnTransferMonitor;
        private System.Windows.Forms.Label lblEnviroment;
        private System.Windows.Forms.SplitContainer splitContainerFrame;
    }
}
