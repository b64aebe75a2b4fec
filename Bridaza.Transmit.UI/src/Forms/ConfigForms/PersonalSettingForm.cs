/*
 * Fills the account list, the custom log folder and the auto-run checklist on Load, then lets each
 * button change one of these settings and report the outcome in lblMessage through ShowResult.
 * Adding an account also builds the system transfer monitors, redraws both lists and raises
 * OnParamsChanged so other views see the new settings. The auto-run checklist holds the enabled
 * message types from the fetched configuration. An item is ticked when its ShowName appears in the
 * comma-separated value at /Settings/AutoRunTasks, and saving writes the ticked names back to that
 * same key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridaza.Transmit.Business;
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils;

namespace Bridaza.Transmit.UI.Forms.ConfigForms
{
    /// <summary>
    /// User settings: the account and its certificate, the IC-card password, the log folder and
    /// the systems whose transfers start with the program.
    /// </summary>
    public partial class PersonalSettingForm : BaseForm
    {
        public PersonalSettingForm(string startArg)
        {
            InitializeComponent();
        }

        private void PersonalSettingForm_Load(object sender, EventArgs e)
        {
            RefreshAccounts();
            txtLogPath.Text = ConfigureHelper.GetCutomLogPathSetting();
            RefreshAutoRun();
        }

        private void RefreshAccounts()
        {
            lstAccounts.Items.Clear();
            foreach (Account account in ConfigureHelper.loadAccounts())
            {
                lstAccounts.Items.Add(account.name);
            }
        }

        private void RefreshAutoRun()
        {
            clbAutoRun.Items.Clear();
            // When getConfig returns null, the checklist stays empty because it was cleared above;
            // adding an account calls this method again.
            Dictionary<ConfigNames, object> config = ConfigHelper.getConfig();
            if (config == null)
            {
                return;
            }
            // The stored value is split on commas only, so "A,B" ticks items named "A" and "B",
            // but "A, B" does not tick "B" because " B" keeps its space and the match is exact.
            List<string> autoNames = new List<string>(ConfigureHelper.GetSettingValue("/Settings/AutoRunTasks").Split(','));
            // The configuration must hold a List<MessageInfo> under this key; otherwise the
            // indexer or the cast throws.
            foreach (MessageInfo mi in (List<MessageInfo>)config[ConfigNames.LIST_MESSAGE_TYPE_INFO])
            {
                if (mi.isUsed && mi.isUserEnabled)
                {
                    // The MessageInfo itself is added, not its name, so btnAutoRun_Click can cast
                    // CheckedItems straight back to MessageInfo.
                    clbAutoRun.Items.Add(mi, autoNames.Contains(mi.ShowName));
                }
            }
        }

        private void btnBrowsePfx_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "证书文件(*.pfx)|*.pfx|所有文件(*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtPfxPath.Text = dialog.FileName;
                }
            }
        }

        private void btnAddAccount_Click(object sender, EventArgs e)
        {
            ResultInfo result;
            try
            {
                // The user name and certificate path are trimmed, but both passwords are passed
                // exactly as typed.
                result = ConfigureHelper.addAcount(txtUserName.Text.Trim(), txtPassword.Text, txtPfxPath.Text.Trim(), txtPfxPassword.Text);
            }
            catch (Exception ex)
            {
                // A thrown exception becomes a failed ResultInfo carrying the message in Data, so
                // one failure branch below reports both kinds through Reason.
                result = new ResultInfo() { Success = false, Data = ex.Message };
            }
            if (!result.Success)
            {
                ShowResult(lblMessage, false, "添加账户失败：" + Reason(result));
                return;
            }
            ShowResult(lblMessage, true, "账户添加成功。");
            // The configured systems get their monitors now that the configuration can be fetched.
            new MainFrameBiz().initSystemTransferMonitors();
            // The lists are redrawn after the monitors are set up, so the checklist reflects the
            // configuration that is now available.
            RefreshAccounts();
            RefreshAutoRun();
            OnParamsChanged(this, new ParamsChangedEventArgs());
        }

        private void btnDeleteAccount_Click(object sender, EventArgs e)
        {
            if (lstAccounts.SelectedItem == null)
            {
                ShowResult(lblMessage, false, "请选择要删除的账户。");
                return;
            }
            // While candel returns false, the delete is refused and nothing is removed.
            if (!ConfigureHelper.candel())
            {
                ShowResult(lblMessage, false, "传输任务正在运行，不能删除账户。");
                return;
            }
            // The list holds plain account names, so the selected item's text is the name to
            // delete; the list is reloaded whether or not the delete succeeded.
            ResultInfo result = ConfigureHelper.deleteAccount(lstAccounts.SelectedItem.ToString());
            ShowResult(lblMessage, result.Success, result.Success ? "账户已删除。" : "删除账户失败：" + Reason(result));
            RefreshAccounts();
        }

        private void btnIcPassword_Click(object sender, EventArgs e)
        {
            // The field is cleared whatever happens, and the outcome is judged by reading the
            // stored ICCardPassword afterwards: only a length of exactly 8 counts as set, so
            // entering 6 characters reports failure.
            new TransferMonitorBiz().ReInputICPassword(txtIcPassword.Text);
            txtIcPassword.Text = "";
            bool isSet = TransferMonitorManageModel.GetSingletonInstance().ICCardPassword.Length == 8;
            ShowResult(lblMessage, isSet, isSet ? "IC卡密码已设置。" : "IC卡密码须为8位，已清除。");
        }

        private void btnLogPath_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from saving the path is shown in lblMessage instead of escaping
                // the click handler.
                ConfigureHelper.ChangeCustomLogPathSetting(txtLogPath.Text.Trim());
                ShowResult(lblMessage, true, "日志目录已保存。");
            }
            catch (Exception ex)
            {
                ShowResult(lblMessage, false, "日志目录保存失败：" + ex.Message);
            }
        }

        private void btnAutoRun_Click(object sender, EventArgs e)
        {
            List<string> names = new List<string>();
            foreach (MessageInfo mi in clbAutoRun.CheckedItems)
            {
                names.Add(mi.ShowName);
            }
            // Names are joined in checklist order, so ticking A and C saves "A,C", which
            // RefreshAutoRun reads back the same way.
            bool saved = ConfigureHelper.UpdateSettingValue("/Settings/AutoRunTasks", string.Join(",", names.ToArray()));
            ShowResult(lblMessage, saved, saved ? "自动启动设置已保存。" : "自动启动设置保存失败。");
        }
    }
}
