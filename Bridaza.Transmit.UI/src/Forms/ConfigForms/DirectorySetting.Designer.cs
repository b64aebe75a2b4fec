namespace Bridaza.Transmit.UI.Forms.ConfigForms
{
    partial class DirectorySetting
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
            this.dgvDirectories = new System.Windows.Forms.DataGridView();
            this.colSysTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colInBox = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOutBox = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFailBox = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTempBox = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSentBox = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDirectories)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvDirectories
            // 
            this.dgvDirectories.AllowUserToAddRows = false;
            this.dgvDirectories.AllowUserToDeleteRows = false;
            this.dgvDirectories.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSysTitle,
            this.colInBox,
            this.colOutBox,
            this.colFailBox,
            this.colTempBox,
            this.colSentBox});
            this.dgvDirectories.Location = new System.Drawing.Point(8, 8);
            this.dgvDirectories.Name = "dgvDirectories";
            this.dgvDirectories.RowHeadersVisible = false;
            this.dgvDirectories.Size = new System.Drawing.Size(660, 330);
            this.dgvDirectories.TabIndex = 0;
            // 
            // colSysTitle
            // 
            this.colSysTitle.HeaderText = "系统";
            this.colSysTitle.Name = "colSysTitle";
            this.colSysTitle.ReadOnly = true;
            this.colSysTitle.Width = 90;
            // 
            // colInBox
            // 
            this.colInBox.HeaderText = "接收目录";
            this.colInBox.Name = "colInBox";
            this.colInBox.Width = 110;
            // 
            // colOutBox
            // 
            this.colOutBox.HeaderText = "发送目录";
            this.colOutBox.Name = "colOutBox";
            this.colOutBox.Width = 110;
            // 
            // colFailBox
            // 
            this.colFailBox.HeaderText = "失败目录";
            this.colFailBox.Name = "colFailBox";
            this.colFailBox.Width = 110;
            // 
            // colTempBox
            // 
            this.colTempBox.HeaderText = "临时目录";
            this.colTempBox.Name = "colTempBox";
            this.colTempBox.Width = 110;
            // 
            // colSentBox
            // 
            this.colSentBox.HeaderText = "已发送目录";
            this.colSentBox.Name = "colSentBox";
            this.colSentBox.Width = 110;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(8, 346);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 28);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(110, 346);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(558, 60);
            // 
            // DirectorySetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(677, 430);
            this.Controls.Add(this.dgvDirectories);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lblMessage);
            this.Name = "DirectorySetting";
            this.Text = "报文目录";
            this.Load += new System.EventHandler(this.DirectorySetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDirectories)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvDirectories;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSysTitle;
        private System.Windows.Forms.DataGridViewTextBoxColumn colInBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOutBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFailBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTempBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSentBox;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblMessage;
    }
}
