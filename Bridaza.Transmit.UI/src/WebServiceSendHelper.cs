/*
 * UploadCoreProcess runs as a worker thread for one TransferMonitorItem. It refreshes the running
 * parameters and loads the certificate key pair once, then in each scan round builds a new login
 * by encrypting the password with the private key and hands every matching OutBox file to
 * SendOneFile. SendOneFile works only on copies in the temp folder, which its finally block
 * deletes, and afterwards moves the original to SentBox or FailBox; when an exception ends it
 * before that move, the file stays in OutBox. FileHelper's messages are re-raised through this
 * object's MessageProducted event, and the item's counters and IsProcess flag show progress.
 */
#region

using System;
using System.IO;
using System.Net;
using System.Threading;
using log4net;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.UI.WebService.EdiRecv;
using Bridaza.Transmit.UI.WebService.EdiSend;
using Bridaza.Transmit.Utils;
using File = System.IO.File;

#endregion

namespace Bridaza.Transmit.UI
{
    /// <summary>
    /// Sends the files waiting in a system's OutBox to the send web service, one at a time: signed
    /// with the IC card where the system signs and the name starts with a sign prefix, zipped, and
    /// then filed in SentBox, or in FailBox when they can't be sent. Progress goes through the
    /// monitor item's message queue.
    /// </summary>
    public class WebServiceSendHelper : MessageProductedBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (WebServiceSendHelper));

        /// <summary>
        /// A worker loop like WebServiceRecvHelper.DownloadCoreProcess, taking the
        /// TransferMonitorItem as a thread start argument. It ends when the item stops running, a
        /// stop is requested, a fatal error is set, or the retry budget for network failures runs
        /// out.
        /// </summary>
        public void UploadCoreProcess(object transferMonitorItem)
        {
            var item = (TransferMonitorItem) transferMonitorItem;
            var transferMonitorBiz = new Bridaza.Transmit.Business.TransferMonitorBiz();
            var fileHelper = new FileHelper();
            // Subscribing before any file is handled lets FileHelper's delete and move messages
            // reach this helper's listeners.
            fileHelper.MessageProducted += fileHelper_MessageProducted;
            // Together with tryCountCurr this bounds consecutive network failures: tryCountCurr
            // returns to zero whenever SendOneFile returns normally, even when the file went to
            // FailBox.
            int tryCountAll = 10000;
            int tryCountCurr = 0;
            //刷新当前在线参数
            ResultInfo resultInfo = transferMonitorBiz.RefreshRunningParameters();
            if (!resultInfo.Success)
            {
                item.FatalError = resultInfo.FailReason;
                item.ChangeToStopStatus();
                return;
            }
            // This callback is process-wide, so it governs the HTTPS certificate checks of every
            // request in the process, not just this worker's.
            ServicePointManager.ServerCertificateValidationCallback = WebServiceCryptographyHelper.RemoteCertificateValidate;
            // The key pair is loaded once before the loop, but a failure is acted on only inside
            // the loop after CheckParamtersConfiged, so a missing-configuration error is reported
            // ahead of a certificate error.
            ResultInfo X509CertKeysPairResultInfo = WebServiceCryptographyHelper.GetX509CertKeysPair(
                "x", item.GetParentReference().PARAM_Cert_File_Path, item.GetParentReference().PARAM_Cert_Password);
            // Stop requests are checked here at the top of each round, and also after each file
            // and after each round.
            while (item.IsRunning && !item.IsTryStopping && !item.IsServerTryStopping)
            {
                // IsProcess stays true while files are being handled and is set to false before
                // each sleep.
                item.IsProcess = true;
                ResultInfo checkParamtersConfigedResultInfo = item.CheckParamtersConfiged();
                if (!checkParamtersConfigedResultInfo.Success)
                {
                    item.FatalError = checkParamtersConfigedResultInfo.FailReason;
                    item.ChangeToStopStatus();
                    return;
                }
                if (!X509CertKeysPairResultInfo.Success)
                {
                    log.Error("读取证书私钥失败！");
                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "读取证书私钥失败！"));
                    item.FatalError = "读取证书私钥失败";
                    item.ChangeToStopStatus();
                    return;
                }
                SystemTransferMonitorItem system = item.GetParentReference();
                // The password is encrypted again each round from the parent's current
                // PARAM_User_Password, and the result is the login password for every file in that
                // round.
                ResultInfo encryptedPasswordResultInfo = WebServiceCryptographyHelper.EncryptPasswordByPrivateKeyBase64(
                    ((X509KeysPair) X509CertKeysPairResultInfo.Data).PrivateKey, system.PARAM_User_Password);
                if (!encryptedPasswordResultInfo.Success)
                {
                    log.Error(encryptedPasswordResultInfo.FailReason);
                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "私钥加密密码失败：{0}", encryptedPasswordResultInfo.FailReason));
                    item.FatalError = encryptedPasswordResultInfo.FailReason;
                    item.ChangeToStopStatus();
                    return;
                }
                enteLoginInfo enteLoginInfo = new enteLoginInfo
                                                  {
                                                      loginName = system.PARAM_User_Name,
                                                      loginPassword = (string) encryptedPasswordResultInfo.Data
                                                  };

                // OutBox is listed once per round, so files that arrive mid-round wait for the
                // next scan; UnprocessCount and ProcessCount restart here, while TotalProcessCount
                // keeps growing across rounds.
                string[] currSendFileList = Directory.GetFiles(item.SendPathUpload, system.FILE_NAME_PATTERN);
                item.UnprocessCount = currSendFileList.Length;
                item.ProcessCount = 0;
                foreach (string currSendFile in currSendFileList)
                {
                    try
                    {
                        SendOneFile(item, enteLoginInfo, currSendFile, fileHelper);
                        tryCountCurr = 0;
                    }
                    catch (WebException webex)
                    {
                        // The file stays in OutBox and is sent again in a later round.
                        log.Error(webex.Message + webex.StackTrace);
                        item.EnqueueProcessMessage(webex.Message);
                        // The check runs before the count goes up: after 10000 failed retries in a
                        // row tryCountCurr is 10000, so the next WebException sets FatalError and
                        // stops the worker instead of retrying.
                        if (tryCountCurr >= tryCountAll)
                        {
                            item.FatalError = webex.Message;
                            item.ChangeToStopStatus();
                            return;
                        }
                        tryCountCurr++;
                        item.EnqueueProcessMessage("发送文件失败，准备第{0}次重试.", tryCountCurr);
                        Thread.Sleep(item.SendRequestFrequency);
                        // This leaves the rest of the round's list, skips the counter updates
                        // below, and then waits ScanFrequency on top of SendRequestFrequency
                        // before OutBox is listed again.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any other error is only reported for this file and the loop goes on; the
                        // file stays in OutBox if the error came before SendOneFile's final move.
                        log.Error(ex.Message + ex.StackTrace);
                        item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "文件[{0}]处理失败：{1}", Path.GetFileName(currSendFile), ex.Message));
                    }
                    // Reached after a normal return or a non-network error, so the counters
                    // include files that went to FailBox or threw.
                    item.TotalProcessCount += 1;
                    item.ProcessCount += 1;
                    if (item.IsTryStopping || item.IsServerTryStopping)
                    {
                        break;
                    }
                    item.IsProcess = false;
                    // SendRequestFrequency spaces the files within a round, and ScanFrequency
                    // spaces the rounds.
                    Thread.Sleep(item.SendRequestFrequency);
                }
                if (item.IsTryStopping || item.IsServerTryStopping)
                {
                    break;
                }
                item.IsProcess = false;
                Thread.Sleep(item.ScanFrequency);
            }
            // Early returns above have already stopped the item; this covers leaving through a
            // stop request or a cleared IsRunning flag.
            if (item.IsRunning)
            {
                item.ChangeToStopStatus();
            }
        }

        /// <summary>
        /// Sends one OutBox file through TempPathUpload and files the original. A file that can't
        /// be signed, is larger than fileMaxLength once zipped, or is refused by the service goes
        /// to FailBox; a network failure is thrown on and leaves it in OutBox.
        /// </summary>
        private void SendOneFile(TransferMonitorItem item, enteLoginInfo enteLoginInfo, string currSendFile, FileHelper fileHelper)
        {
            SystemTransferMonitorItem system = item.GetParentReference();
            string fileName = Path.GetFileName(currSendFile);
            // The folder paths are joined by plain concatenation, so TempPathUpload,
            // SuccessPathUpload and FailPathUpload must each end with a directory separator.
            string currFileTempPath = item.TempPathUpload + fileName;
            // Example: an OutBox file a.xml is copied to TempPathUpload + "a.xml" and zipped to
            // "a.xml.zip", and the service receives the name a.xml.zip.
            string currZipTempPath = currFileTempPath + ".zip";
            string failReason = null;
            item.EnqueueProcessMessage("准备发送文件({0})", fileName);
            try
            {
                // Overwriting replaces a leftover copy with the same name, and every later step
                // changes only this copy, never the OutBox original.
                File.Copy(currSendFile, currFileTempPath, true);
                // Signing needs both the system flag and a name that starts with one of the
                // configured prefixes; any other file is zipped and sent unsigned.
                if (system.PARAM_CARD_SIGN && system.PARAM_PREFIX_OF_SIGN.Exists(prefix => fileName.StartsWith(prefix)))
                {
                    ResultInfo signResult;
                    try
                    {
                        signResult = SignatureHelperSm2.SM2ICSignXmlDocument(system.PARAM_CARD_PASSWORD, File.ReadAllText(currFileTempPath));
                    }
                    catch (Exception ex)
                    {
                        // The document is parsed before signing, so text that is not XML throws.
                        signResult = new ResultInfo() { Success = false, FailReason = ex.Message };
                    }
                    if (signResult.Success)
                    {
                        // The signed text replaces the temp copy, so the zip holds the signed
                        // document.
                        File.WriteAllText(currFileTempPath, (string) signResult.Data);
                        item.EnqueueProcessMessage("文件({0})加签完成", fileName);
                    }
                    else
                    {
                        failReason = "加签失败：" + signResult.FailReason;
                    }
                }
                // Each stage runs only while failReason is still null, so the first failure is the
                // reason shown when the file goes to FailBox.
                if (failReason == null)
                {
                    ResultInfo zipResult = ZipHelper.ZipFile(currFileTempPath, currZipTempPath);
                    if (!zipResult.Success)
                    {
                        failReason = "压缩失败：" + zipResult.FailReason;
                    }
                    else if (new FileInfo(currZipTempPath).Length > item.fileMaxLength)
                    {
                        // The limit is checked against the zip's size, not the original's.
                        failReason = string.Format("压缩后{0}字节，超过上限{1}字节", new FileInfo(currZipTempPath).Length, item.fileMaxLength);
                    }
                }
                if (failReason == null)
                {
                    entityKeyValue[] filter = new entityKeyValue[2];
                    filter[0] = new entityKeyValue {key = "projectEName", value = system.PARAM_Project_EName};
                    filter[1] = new entityKeyValue {key = "msgType", value = system.PARAM_Msg_Type};
                    var webServiceSend = new enteTransportSendFilesService();
                    enteUploadFileResponse uploadResponse = webServiceSend.uploadOneFile(enteLoginInfo, Path.GetFileName(currZipTempPath),
                        WebServiceCryptographyHelper.GetBase64OfZipFile(currZipTempPath), filter);
                    webServiceSend.Dispose();
                    item.EnqueueProcessMessage("发送文件响应：{0},{1},{2}", uploadResponse.defaultResponse.respCode,
                                               uploadResponse.defaultResponse.procMessage, uploadResponse.defaultResponse.respDateTime);
                    // The response is reported to the item before this check, so refusals are
                    // visible in the message queue too.
                    if (uploadResponse.defaultResponse.respCode != "0000")
                    {
                        failReason = string.Format("服务拒收：{0}->{1}", uploadResponse.defaultResponse.respCode, uploadResponse.defaultResponse.procMessage);
                    }
                }
            }
            finally
            {
                // This runs even when an exception leaves the try block, so the temp copy and the
                // zip are deleted on every path; the original is moved only after this and only if
                // no exception escaped.
                if (File.Exists(currFileTempPath))
                {
                    fileHelper.DeleteFileCustom(currFileTempPath, item);
                }
                if (File.Exists(currZipTempPath))
                {
                    fileHelper.DeleteFileCustom(currZipTempPath, item);
                }
            }
            // ForceMoveFile files the original under its own name in SentBox when there is no
            // failure reason, or in FailBox when there is one.
            if (failReason == null)
            {
                item.EnqueueProcessMessage("将文件{0}移动到已发送文件夹{1}", fileName, item.SuccessPathUpload);
                fileHelper.ForceMoveFile(currSendFile, item.SuccessPathUpload + fileName, item);
            }
            else
            {
                item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "文件({0})未发送：{1}，移动到失败文件夹{2}", fileName, failReason, item.FailPathUpload));
                fileHelper.ForceMoveFile(currSendFile, item.FailPathUpload + fileName, item);
            }
        }

        /// <summary>
        /// Re-raising with this helper as sender means listeners see WebServiceSendHelper rather
        /// than the FileHelper that produced the message.
        /// </summary>
        private void fileHelper_MessageProducted(object sender, MessageProductedEventArgs e)
        {
            OnMessageProducted(this, e);
        }
    }
}
