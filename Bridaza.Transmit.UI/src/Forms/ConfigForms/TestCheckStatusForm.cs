/*
 * Runs a fixed sequence of checks and turns each one into a list line through AddLine, which also
 * raises the line as a message event, at INFO level on a pass and Warn on a failure. The run stops
 * early when there is no account, no configuration, or the running parameters cannot be refreshed,
 * because every later check reads those. Otherwise it adds two parameter lines per system and an
 * IC-card line for signing systems. An exception anywhere is caught by the click handler and
 * listed as one failed line after the lines already shown.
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
    /// One-click check: account, certificate, configuration, each monitor's parameters and, where
    /// a system signs, the IC card; one line a check.
    /// </summary>
    public partial class TestCheckStatusForm : BaseForm
    {
        public TestCheckStatusForm(string startArg)
        {
            InitializeComponent();
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            lstResult.Items.Clear();
            // The wait cursor is restored in finally, so it resets even when RunChecks throws.
            Cursor = Cursors.WaitCursor;
            try
            {
                RunChecks();
            }
            catch (Exception ex)
            {
                AddLine(false, "检测", ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void AddLine(bool success, string name, string detail)
        {
            // For example, AddLine(true, "账户", "x") produces "[通过] 账户：x".
            string line = string.Format("[{0}] {1}：{2}", success ? "通过" : "失败", name, detail);
            lstResult.Items.Add(line);
            OnMessageProducted(this, new MessageProductedEventArgs(success ? MessageLevelEnum.INFO : MessageLevelEnum.Warn, line));
        }

        private void RunChecks()
        {
            Account account = ConfigureHelper.loadSimpleAccount();
            AddLine(account != null, "账户", account != null ? account.name : "没有设置账户");
            if (account == null)
            {
                return;
            }

            // A failed certificate check is listed but does not stop the run, so the configuration
            // is still checked.
            ResultInfo pfxResult = CertificateHelper.checkPfx(account.name, account.pfxPath, account.pfxPassword);
            AddLine(pfxResult.Success, "证书", pfxResult.Success ? "有效" : Reason(pfxResult));

            Dictionary<ConfigNames, object> config = ConfigHelper.getConfig();
            AddLine(config != null, "配置", config != null ? "版本 " + ConfigHelper.GetVersion() : "没有获取到配置");
            if (config == null)
            {
                return;
            }

            // The parameters are refreshed before the singleton model is read; on failure only the
            // reason is listed and all per-system lines are skipped.
            ResultInfo refreshResult = new TransferMonitorBiz().RefreshRunningParameters();
            if (!refreshResult.Success)
            {
                AddLine(false, "运行参数", refreshResult.FailReason);
                return;
            }
            TransferMonitorManageModel model = TransferMonitorManageModel.GetSingletonInstance();
            foreach (string systemName in model.CurrentSystemNameList)
            {
                SystemTransferMonitorItem system = model.GetTranserMonitor(systemName);
                // Each system gets two lines, upload first and then download, each labelled with
                // its title and "|" followed by the transfer type.
                foreach (TransferMonitorItem monitor in new TransferMonitorItem[] { system.UploadTransferMonitor, system.DownloadTransferMonitor })
                {
                    ResultInfo checkResult = monitor.CheckParamtersConfiged();
                    AddLine(checkResult.Success, system.SystemTitle + "|" + monitor.MonitorTransferType, checkResult.Success ? "参数完整" : checkResult.FailReason);
                }
                // The card is read only for systems with PARAM_CARD_SIGN set, using that system's
                // own card password; on success Data is shown as the certificate number.
                if (system.PARAM_CARD_SIGN)
                {
                    ResultInfo cardResult = SignatureHelperSm2.GetCertNo(system.PARAM_CARD_PASSWORD);
                    AddLine(cardResult.Success, system.SystemTitle + "|IC卡", cardResult.Success ? "证书序号 " + cardResult.Data : cardResult.FailReason);
                }
            }
        }
    }
}
