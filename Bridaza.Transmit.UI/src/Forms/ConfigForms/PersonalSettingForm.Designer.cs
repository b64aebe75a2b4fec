namespace Bridaza.Transmit.UI.Forms.ConfigForms
{
    partial class PersonalSettingForm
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
            this.grpAccount = new System.Windows.Forms.GroupBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPfxPath = new System.Windows.Forms.Label();
            this.txtPfxPath = new System.Windows.Forms.TextBox();
            this.btnBrowsePfx = new System.Windows.Forms.Button();
            this.lblPfxPassword = new System.Windows.Forms.Label();
            this.txtPfxPassword = new System.Windows.Forms.TextBox();
            this.btnAddAccount = new System.Windows.Forms.Button();
            this.lstAccounts = new System.Windows.Forms.ListBox();
            this.btnDeleteAccount = new System.Windows.Forms.Button();
            this.grpIcCard = new System.Windows.Forms.GroupBox();
            this.txtIcPassword = new System.Windows.Forms.TextBox();
            this.btnIcPassword = new System.Windows.Forms.Button();
            this.grpLogPath = new System.Windows.Forms.GroupBox();
            this.txtLogPath = new System.Windows.Forms.TextBox();
            this.btnLogPath = new System.Windows.Forms.Button();
            this.grpAutoRun = new System.Windows.Forms.GroupBox();
            this.clbAutoRun = new System.Windows.Forms.CheckedListBox();
            this.btnAutoRun = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.grpAccount.SuspendLayout();
            this.grpIcCard.SuspendLayout();
            this.grpLogPath.SuspendLayout();
            this.grpAutoRun.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpAccount
            // 
            this.grpAccount.Controls.Add(this.lblUserName);
            this.grpAccount.Controls.Add(this.txtUserName);
            this.grpAccount.Controls.Add(this.lblPassword);
            this.grpAccount.Controls.Add(this.txtPassword);
            this.grpAccount.Controls.Add(this.lblPfxPath);
            this.grpAccount.Controls.Add(this.txtPfxPath);
            this.grpAccount.Controls.Add(this.btnBrowsePfx);
            this.grpAccount.Controls.Add(this.lblPfxPassword);
            this.grpAccount.Controls.Add(this.txtPfxPassword);
            this.grpAccount.Controls.Add(this.btnAddAccount);
            this.grpAccount.Controls.Add(this.lstAccounts);
            this.grpAccount.Controls.Add(this.btnDeleteAccount);
            this.grpAccount.Location = new System.Drawing.Point(8, 6);
            this.grpAccount.Name = "grpAccount";
            this.grpAccount.Size = new System.Drawing.Size(660, 168);
            this.grpAccount.TabIndex = 0;
            this.grpAccount.TabStop = false;
            this.grpAccount.Text = "账户";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(12, 24);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Text = "用户名";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(90, 20);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(180, 21);
            this.txtUserName.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 52);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "密码";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(90, 48);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(180, 21);
            this.txtPassword.TabIndex = 2;
            // 
            // lblPfxPath
            // 
            this.lblPfxPath.AutoSize = true;
            this.lblPfxPath.Location = new System.Drawing.Point(12, 80);
            this.lblPfxPath.Name = "lblPfxPath";
            this.lblPfxPath.Text = "证书文件";
            // 
            // txtPfxPath
            // 
            this.txtPfxPath.Location = new System.Drawing.Point(90, 76);
            this.txtPfxPath.Name = "txtPfxPath";
            this.txtPfxPath.Size = new System.Drawing.Size(180, 21);
            this.txtPfxPath.TabIndex = 3;
            // 
            // btnBrowsePfx
            // 
            this.btnBrowsePfx.Location = new System.Drawing.Point(276, 75);
            this.btnBrowsePfx.Name = "btnBrowsePfx";
            this.btnBrowsePfx.Size = new System.Drawing.Size(60, 23);
            this.btnBrowsePfx.TabIndex = 4;
            this.btnBrowsePfx.Text = "浏览...";
            this.btnBrowsePfx.Click += new System.EventHandler(this.btnBrowsePfx_Click);
            // 
            // lblPfxPassword
            // 
            this.lblPfxPassword.AutoSize = true;
            this.lblPfxPassword.Location = new System.Drawing.Point(12, 108);
            this.lblPfxPassword.Name = "lblPfxPassword";
            this.lblPfxPassword.Text = "证书密码";
            // 
            // txtPfxPassword
            // 
            this.txtPfxPassword.Location = new System.Drawing.Point(90, 104);
            this.txtPfxPassword.Name = "txtPfxPassword";
            this.txtPfxPassword.PasswordChar = '*';
            this.txtPfxPassword.Size = new System.Drawing.Size(180, 21);
            this.txtPfxPassword.TabIndex = 5;
            // 
            // btnAddAccount
            // 
            this.btnAddAccount.Location = new System.Drawing.Point(90, 134);
            this.btnAddAccount.Name = "btnAddAccount";
            this.btnAddAccount.Size = new System.Drawing.Size(90, 25);
            this.btnAddAccount.TabIndex = 6;
            this.btnAddAccount.Text = "添加账户";
            this.btnAddAccount.Click += new System.EventHandler(this.btnAddAccount_Click);
            // 
            // lstAccounts
            // 
            this.lstAccounts.Location = new System.Drawing.Point(380, 20);
            this.lstAccounts.Name = "lstAccounts";
            this.lstAccounts.Size = new System.Drawing.Size(180, 100);
            this.lstAccounts.TabIndex = 7;
            // 
            // btnDeleteAccount
            // 
            this.btnDeleteAccount.Location = new System.Drawing.Point(380, 134);
            this.btnDeleteAccount.Name = "btnDeleteAccount";
            this.btnDeleteAccount.Size = new System.Drawing.Size(90, 25);
            this.btnDeleteAccount.TabIndex = 8;
            this.btnDeleteAccount.Text = "删除账户";
            this.btnDeleteAccount.Click += new System.EventHandler(this.btnDeleteAccount_Click);
            // 
            // grpIcCard
            // 
            this.grpIcCard.Controls.Add(this.txtIcPassword);
            this.grpIcCard.Controls.Add(this.btnIcPassword);
            this.grpIcCard.Location = new System.Drawing.Point(8, 180);
            this.grpIcCard.Name = "grpIcCard";
            this.grpIcCard.Size = new System.Drawing.Size(325, 56);
            this.grpIcCard.TabIndex = 9;
            this.grpIcCard.TabStop = false;
            this.grpIcCard.Text = "IC卡密码";
            // 
            // txtIcPassword
            // 
            this.txtIcPassword.Location = new System.Drawing.Point(12, 22);
            this.txtIcPassword.Name = "txtIcPassword";
            this.txtIcPassword.PasswordChar = '*';
            this.txtIcPassword.Size = new System.Drawing.Size(200, 21);
            this.txtIcPassword.TabIndex = 10;
            // 
            // btnIcPassword
            // 
            this.btnIcPassword.Location = new System.Drawing.Point(222, 20);
            this.btnIcPassword.Name = "btnIcPassword";
            this.btnIcPassword.Size = new System.Drawing.Size(80, 25);
            this.btnIcPassword.TabIndex = 11;
            this.btnIcPassword.Text = "设置";
            this.btnIcPassword.Click += new System.EventHandler(this.btnIcPassword_Click);
            // 
            // grpLogPath
            // 
            this.grpLogPath.Controls.Add(this.txtLogPath);
            this.grpLogPath.Controls.Add(this.btnLogPath);
            this.grpLogPath.Location = new System.Drawing.Point(343, 180);
            this.grpLogPath.Name = "grpLogPath";
            this.grpLogPath.Size = new System.Drawing.Size(325, 56);
            this.grpLogPath.TabIndex = 12;
            this.grpLogPath.TabStop = false;
            this.grpLogPath.Text = "日志目录";
            // 
            // txtLogPath
            // 
            this.txtLogPath.Location = new System.Drawing.Point(12, 22);
            this.txtLogPath.Name = "txtLogPath";
            this.txtLogPath.Size = new System.Drawing.Size(200, 21);
            this.txtLogPath.TabIndex = 13;
            // 
            // btnLogPath
            // 
            this.btnLogPath.Location = new System.Drawing.Point(222, 20);
            this.btnLogPath.Name = "btnLogPath";
            this.btnLogPath.Size = new System.Drawing.Size(80, 25);
            this.btnLogPath.TabIndex = 14;
            this.btnLogPath.Text = "保存";
            this.btnLogPath.Click += new System.EventHandler(this.btnLogPath_Click);
            // 
            // grpAutoRun
            // 
            this.grpAutoRun.Controls.Add(this.clbAutoRun);
            this.grpAutoRun.Controls.Add(this.btnAutoRun);
            this.grpAutoRun.Location = new System.Drawing.Point(8, 242);
            this.grpAutoRun.Name = "grpAutoRun";
            this.grpAutoRun.Size = new System.Drawing.Size(660, 110);
            this.grpAutoRun.TabIndex = 15;
            this.grpAutoRun.TabStop = false;
            this.grpAutoRun.Text = "随程序自动启动的传输系统";
            // 
            // clbAutoRun
            // 
            this.clbAutoRun.CheckOnClick = true;
            this.clbAutoRun.Location = new System.Drawing.Point(12, 20);
            this.clbAutoRun.Name = "clbAutoRun";
            this.clbAutoRun.Size = new System.Drawing.Size(300, 80);
            this.clbAutoRun.TabIndex = 16;
            // 
            // btnAutoRun
            // 
            this.btnAutoRun.Location = new System.Drawing.Point(330, 20);
            this.btnAutoRun.Name = "btnAutoRun";
            this.btnAutoRun.Size = new System.Drawing.Size(80, 25);
            this.btnAutoRun.TabIndex = 17;
            this.btnAutoRun.Text = "保存";
            this.btnAutoRun.Click += new System.EventHandler(this.btnAutoRun_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(8, 358);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(660, 40);
            // 
            // PersonalSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(677, 430);
            this.Controls.Add(this.grpAccount);
            this.Controls.Add(this.grpIcCard);
            this.Controls.Add(this.grpLogPath);
            this.Controls.Add(this.grpAutoRun);
            this.Controls.Add(this.lblMessage);
            this.Name = "PersonalSettingForm";
            this.Text = "用户设置";
            this.Load += new System.EventHandler(this.PersonalSettingForm_Load);
            this.grpAccount.ResumeLayout(false);
            this.grpAccount.PerformLayout();
            this.grpIcCard.ResumeLayout(false);
            this.grpIcCard.PerformLayout();
            this.grpLogPath.ResumeLayout(false);
            this.grpLogPath.PerformLayout();
            this.grpAutoRun.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpAccount;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPfxPath;
        private System.Windows.Forms.TextBox txtPfxPath;
        private System.Windows.Forms.Button btnBrowsePfx;
        private System.Windows.Forms.Label lblPfxPassword;
        private System.Windows.Forms.TextBox txtPfxPassword;
        private System.Windows.Forms.Button btnAddAccount;
        private System.Windows.Forms.ListBox lstAccounts;
        private System.Windows.Forms.Button btnDeleteAccount;
        private System.Windows.Forms.GroupBox grpIcCard;
        private System.Windows.Forms.TextBox txtIcPassword;
        private System.Windows.Forms.Button btnIcPassword;
        private System.Windows.Forms.GroupBox grpLogPath;
        private System.Windows.Forms.TextBox txtLogPath;
        private System.Windows.Forms.Button btnLogPath;
        private System.Windows.Forms.GroupBox grpAutoRun;
        private System.Windows.Forms.CheckedListBox clbAutoRun;
        private System.Windows.Forms.Button btnAutoRun;
        private System.Windows.Forms.Label lblMessage;
    }
}
