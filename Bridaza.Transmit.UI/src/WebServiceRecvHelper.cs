/*
 * Polls a file-transfer web service on a worker's behalf, downloads each waiting file, saves it to
 * local folders and confirms each file the service accepted. DownloadCoreProcess reads all its
 * settings from one TransferMonitorItem and reports progress through that item's message queue. It
 * stops when the item's running or stop flags change, or on a fatal error. Each outer scan logs in
 * with a password encrypted by the certificate's private key, fetches the waiting list and then
 * works through it one file at a time. ZIP files are unpacked and their contents moved into the
 * receive folder, while XML files are moved there directly. Messages raised by FileHelper are
 * passed on to this class's own subscribers.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Threading;
using log4net;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.UI.WebService.EdiRecv;
using Bridaza.Transmit.Utils;
using File = System.IO.File;

#endregion

namespace Bridaza.Transmit.UI
{
    /// <summary>
    /// Runs the receive loop for one monitored transfer item and forwards file-handling messages
    /// through the event it inherits from MessageProductedBase.
    /// </summary>
    public class WebServiceRecvHelper : MessageProductedBase
    {
        /// <summary>
        /// One logger is shared by every instance. Errors are written here and also queued on the
        /// item, so both the log file and the item's message view record them.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (WebServiceRecvHelper));

        /// <summary>
        /// Takes the item as object, so it must be passed a TransferMonitorItem. Any other type
        /// throws InvalidCastException at the cast. Null passes the cast but fails at the first
        /// member access. The method only returns when the item stops or a fatal error has been
        /// recorded in item.FatalError.
        /// </summary>
        public void DownloadCoreProcess(object transferMonitorItem)
        {
            var item = (TransferMonitorItem) transferMonitorItem;
            var transferMonitorBiz = new Bridaza.Transmit.Business.TransferMonitorBiz();
            var fileHelper = new FileHelper();
            // Subscribing before any file work starts means every move and delete message from
            // this FileHelper reaches this class's subscribers.
            fileHelper.MessageProducted += fileHelper_MessageProducted;
            // The retry counter is shared by list fetches and downloads, and it is reset to 0
            // after each successful call. Consecutive WebExceptions are counted: at 9999 the
            // counter rises to 10000, and the next failure finds 10000 not less than 10000 and
            // stops the item. So the 10001st failure in a row is fatal.
            int tryCountAll = 10000;
            int tryCountCurr = 0;
            //刷新当前在线参数
            ResultInfo resultInfo = transferMonitorBiz.RefreshRunningParameters();
            // A failed refresh stops the item before any certificate or network work is done.
            if (!resultInfo.Success)
            {
                item.FatalError = resultInfo.FailReason;
                item.ChangeToStopStatus();
                return;
            }
            // RecvScanFrequency is passed to Thread.Sleep, so this fixes the wait between scans,
            // and after some list-fetch failures, at 10000 milliseconds (10 s), overriding
            // whatever the item held.
            item.RecvScanFrequency = 10000;
            // This first client is created only so the disposal at the start of each scan has an
            // object to dispose.
            var webServiceRecv = new enteTransportRecvFilesService();
            // The handler is set, not added, so starting the worker again does not attach it once
            // more to the process-wide ServicePointManager.
            ServicePointManager.ServerCertificateValidationCallback=WebServiceCryptographyHelper.RemoteCertificateValidate;
            // The certificate key pair is loaded once, before the loop, and its result is reused
            // on every scan. If loading failed, the first scan finds Success false and stops the
            // item.
            ResultInfo X509CertKeysPairResultInfo = WebServiceCryptographyHelper.GetX509CertKeysPair(
                "x", item.GetParentReference().PARAM_Cert_File_Path, item.GetParentReference().PARAM_Cert_Password);
            // Each pass is one scan. Both the user's and the server's stop requests end the loop,
            // as does IsRunning turning false.
            while (item.IsRunning && !item.IsTryStopping && !item.IsServerTryStopping)
            {
                try
                {
                    // IsProcess stays true while a scan is working and is cleared only just before
                    // each sleep.
                    item.IsProcess = true;
                    // The configuration is checked again on every scan, so a change that breaks it
                    // stops the item at the next scan.
                    ResultInfo checkParamtersConfigedResultInfo = item.CheckParamtersConfiged();
                    if (!checkParamtersConfigedResultInfo.Success)
                    {
                        item.FatalError = checkParamtersConfigedResultInfo.FailReason;
                        item.ChangeToStopStatus();
                        return;
                    }
                    string currentRecvPath = item.RecvPathDownload;
                    // Holds the fileTempID values of the current batch. The inner loop always
                    // takes the first entry and removes it when done.
                    List<string> currDownloadFileList = new List<string>();
                    enteLoginInfo enteLoginInfo = new enteLoginInfo();
                    if (X509CertKeysPairResultInfo.Success)
                    {
                        var certKeyPair = (X509KeysPair) X509CertKeysPairResultInfo.Data;
                        // The password is encrypted again on every scan. The Base64 text in Data
                        // becomes the login password sent with every service call of this scan.
                        ResultInfo encryptedPasswordResultInfo =
                            WebServiceCryptographyHelper.EncryptPasswordByPrivateKeyBase64(certKeyPair.PrivateKey,
                                                                                           item.GetParentReference()
                                                                                               .PARAM_User_Password);
                        if (encryptedPasswordResultInfo.Success)
                        {
                            enteLoginInfo.loginName = item.GetParentReference().PARAM_User_Name;
                            enteLoginInfo.loginPassword = (string) encryptedPasswordResultInfo.Data;
                            try
                            {
                                // The filter always has exactly two pairs, the project name and
                                // the message type from the parent reference. The refetch in the
                                // inner loop builds the same pair.
                                entityKeyValue[] filter = new entityKeyValue[2];
                                filter[0] = new entityKeyValue
                                                {key = "projectEName", value = item.GetParentReference().PARAM_Project_EName};
                                filter[1] = new entityKeyValue
                                                {key = "msgType", value = item.GetParentReference().PARAM_Msg_Type};
                                enteWaitDownloadFileListResponse waitDownloadResponse = null;
                                // A fresh service client is made for each scan, after the previous
                                // one is disposed. The refetch, download and confirm calls below
                                // use it, and the exits below dispose it.
                                webServiceRecv.Dispose();
                                webServiceRecv = new enteTransportRecvFilesService();
                                waitDownloadResponse = webServiceRecv.waitDownloadList(enteLoginInfo, filter);
                                // A response arrived, so the run of consecutive network failures
                                // is over.
                                tryCountCurr = 0;
                                item.EnqueueProcessMessage("列表拉取响应：{0},{1},{2}",
                                                           waitDownloadResponse.defaultResponse.respCode,
                                                           waitDownloadResponse.defaultResponse.procMessage,
                                                           waitDownloadResponse.defaultResponse.respDateTime);

                                // Only "0000" loads work. It sets the expected total from
                                // totalFilesCount and restarts ProcessCount, so the inner loop
                                // runs until that many files are handled. For example, a total of
                                // 25 with 10 IDs in filesList handles 10 files, then refetches for
                                // the rest. Every other code sets UnprocessCount to 0, which keeps
                                // the inner loop from running.
                                if (waitDownloadResponse.defaultResponse.respCode == "0000")
                                {
                                    item.UnprocessCount = waitDownloadResponse.totalFilesCount;
                                    item.ProcessCount = 0;
                                    // A success with a null or empty filesList leaves the local
                                    // list empty. If totalFilesCount is above 0, the inner loop
                                    // goes straight to its refetch step.
                                    if (waitDownloadResponse.filesList != null && waitDownloadResponse.filesList.Length > 0)
                                    {
                                        foreach (var reqFileItem in waitDownloadResponse.filesList)
                                        {
                                            currDownloadFileList.Add(reqFileItem.fileTempID);
                                        }
                                    }
                                }
                                else if (waitDownloadResponse.defaultResponse.respCode == "0001")
                                {
                                    item.UnprocessCount = 0;
                                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "列表拉取失败：{0}->{1}", waitDownloadResponse.defaultResponse.respCode, string.IsNullOrEmpty(waitDownloadResponse.defaultResponse.procMessage) ? "无描述" : waitDownloadResponse.defaultResponse.procMessage));
                                }
                                else if (waitDownloadResponse.defaultResponse.respCode == "9999")
                                {
                                    item.UnprocessCount = 0;
                                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "列表拉取失败：{0}->{1}", "9999", "系统维护"));
                                }
                                else
                                {
                                    item.UnprocessCount = 0;
                                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "列表拉取失败：{0}->{1}", waitDownloadResponse.defaultResponse.respCode, string.IsNullOrEmpty(waitDownloadResponse.defaultResponse.procMessage) ? "无描述" : waitDownloadResponse.defaultResponse.procMessage));
                                }
                            }
                            catch (WebException webex)
                            {
                                Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(webex.Message + webex.StackTrace);
                                item.EnqueueProcessMessage(webex.Message);
                                if (tryCountCurr < tryCountAll)
                                {
                                    tryCountCurr++;
                                    item.EnqueueProcessMessage("请求文件列表失败，准备第{0}次重试.", tryCountCurr);
                                    Thread.Sleep(item.RecvScanFrequency);
                                }
                                else
                                {
                                    item.FatalError = webex.Message;
                                    item.ChangeToStopStatus();
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(ex.Message + ex.StackTrace);
                                item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, ex.Message));
                                Thread.Sleep(item.RecvScanFrequency);
                            }
                        }
                        else
                        {
                            Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(encryptedPasswordResultInfo.FailReason);
                            item.EnqueueProcessMessage("私钥加密密码失败：{0}",
                                                       new ProcessMessageItem(MessageLevelEnum.ParsingError,
                                                                              encryptedPasswordResultInfo.
                                                                                  FailReason));
                            item.FatalError = encryptedPasswordResultInfo.FailReason;
                            item.ChangeToStopStatus();
                            return;
                        }
                    }
                    else
                    {
                        Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error("读取证书私钥失败！");
                        item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "读取证书私钥失败！"));
                        item.FatalError = "读取证书私钥失败";
                        item.ChangeToStopStatus();
                        if (webServiceRecv != null)
                        {
                            webServiceRecv.Dispose();
                        }
                        return;
                    }
                    // Handles one file per pass while fewer files have been handled than the
                    // service reported. The stop flags are checked here as well, so a stop request
                    // is honoured between files.
                    while (item.UnprocessCount > item.ProcessCount && item.IsRunning && !item.IsTryStopping && !item.IsServerTryStopping)
                    {
                        // Once the local list is empty but the expected count is not yet reached,
                        // the list is fetched again with the same project and message-type
                        // filter.
                        if (currDownloadFileList.Count == 0)
                        {
                            try
                            {
                                entityKeyValue[] filter = new entityKeyValue[2];
                                filter[0] = new entityKeyValue
                                                {key = "projectEName", value = item.GetParentReference().PARAM_Project_EName};
                                filter[1] = new entityKeyValue
                                                {key = "msgType", value = item.GetParentReference().PARAM_Msg_Type};
                                // ProcessCount here is the number of files handled so far in this
                                // scan, not the size of the list just finished.
                                item.EnqueueProcessMessage("列表文件处理完成({0}个)，重新拉取列表",item.ProcessCount);
                                enteWaitDownloadFileListResponse waitDownloadResponse = webServiceRecv.waitDownloadList(enteLoginInfo, filter);
                                // Reset only after a response arrives; the WebException catch
                                // below increments this counter.
                                tryCountCurr = 0;
                                item.EnqueueProcessMessage("重新拉取列表响应：{0},{1},{2}",
                                                           waitDownloadResponse.defaultResponse.respCode,
                                                           waitDownloadResponse.defaultResponse.procMessage,
                                                           waitDownloadResponse.defaultResponse.respDateTime);
                                // On success the new IDs are appended, and UnprocessCount is left
                                // as the first fetch set it. An empty list on success means
                                // nothing is left to take, so the inner loop ends even if the
                                // count has not been reached.
                                if (waitDownloadResponse.defaultResponse.respCode == "0000")
                                {
                                    if (waitDownloadResponse.filesList != null && waitDownloadResponse.filesList.Length > 0)
                                    {
                                        foreach (var reqFileItem in waitDownloadResponse.filesList)
                                        {
                                            currDownloadFileList.Add(reqFileItem.fileTempID);
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else if (waitDownloadResponse.defaultResponse.respCode == "0001")
                                {
                                    item.UnprocessCount = 0;
                                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "列表拉取失败：{0}->{1}", waitDownloadResponse.defaultResponse.respCode, string.IsNullOrEmpty(waitDownloadResponse.defaultResponse.procMessage) ? "无描述" : waitDownloadResponse.defaultResponse.procMessage));
                                }
                                else if (waitDownloadResponse.defaultResponse.respCode == "9999")
                                {
                                    item.UnprocessCount = 0;
                                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "列表拉取失败：{0}->{1}", "9999", "系统维护"));
                                }
                                else
                                {
                                    item.UnprocessCount = 0;
                                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "列表拉取失败：{0}->{1}", waitDownloadResponse.defaultResponse.respCode, string.IsNullOrEmpty(waitDownloadResponse.defaultResponse.procMessage) ? "无描述" : waitDownloadResponse.defaultResponse.procMessage));
                                }
                            }
                            catch (WebException webex)
                            {
                                Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(webex.Message + webex.StackTrace);
                                item.EnqueueProcessMessage(webex.Message);
                                if (tryCountCurr < tryCountAll)
                                {
                                    tryCountCurr++;
                                    item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError,
                                                                                      "请求文件列表失败，准备第{0}次重试.",
                                                                                      tryCountCurr));
                                    Thread.Sleep(item.RecvScanFrequency);
                                }
                                else
                                {
                                    item.FatalError = webex.Message;
                                    item.ChangeToStopStatus();
                                    if (webServiceRecv != null)
                                    {
                                        webServiceRecv.Dispose();
                                    }
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(ex.Message + ex.StackTrace);
                                item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, ex.Message));
                                item.FatalError = ex.Message;
                                item.ChangeToStopStatus();
                                if (webServiceRecv != null)
                                {
                                    webServiceRecv.Dispose();
                                }
                                return;
                            }
                        }
                        // Reached with an empty list only after a failed or non-success refetch;
                        // processing then moves on to the outer loop's stop check and scan wait.
                        if (currDownloadFileList.Count == 0)
                        {
                            break;
                        }
                        // The ID is taken here and is removed only in the finally block below. So
                        // each ID is tried once per batch, whatever the outcome.
                        string currDwonloadFileTempId = currDownloadFileList[0];
                        try
                        {
                            try
                            {
                                item.EnqueueProcessMessage(new ProcessMessageItem("准备下载文件({0})",currDwonloadFileTempId));
                                enteDownloadOneFileResponse downloadOneFileResponse = null;
                                // A failed download is retried once after RecvRequestFrequency. If
                                // the second call also throws, the exception reaches the catch
                                // further down, which gives up on this file for the batch.
                                try
                                {
                                    downloadOneFileResponse = webServiceRecv.downloadOneFile(enteLoginInfo, currDwonloadFileTempId, null);
                                }
                                catch (Exception ex)
                                {
                                    Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(string.Format("下载文件[{0}]失败，原因:{1}，再次重试",currDwonloadFileTempId,ex.Message+ex.StackTrace));
                                    item.EnqueueProcessMessage("下载文件[{0}]失败，原因:{1}，再次重试", currDwonloadFileTempId,ex.Message);
                                    Thread.Sleep(item.RecvRequestFrequency);
                                    downloadOneFileResponse = webServiceRecv.downloadOneFile(enteLoginInfo, currDwonloadFileTempId, null);
                                }
                                // A download call returned, so the run of failures counted by
                                // tryCountCurr is reset.
                                tryCountCurr = 0;
                                // The null check comes first because a response without
                                // defaultResponse is reported in the else branch rather than
                                // throwing here.
                                if (downloadOneFileResponse.defaultResponse != null && downloadOneFileResponse.defaultResponse.respCode == "0000")
                                {
                                    item.EnqueueProcessMessage("下载文件响应：{0},{1},{2},{3}",
                                                           downloadOneFileResponse.defaultResponse.respCode,
                                                           downloadOneFileResponse.defaultResponse.procMessage,
                                                           downloadOneFileResponse.defaultResponse.respDateTime,
                                                           downloadOneFileResponse.downloadFileInfo.fileFullName);
                                    //接口中保存的文件名
                                    string downloadFileName = Path.GetFileName(downloadOneFileResponse.downloadFileInfo.fileFullName);
                                    item.EnqueueProcessMessage(new ProcessMessageItem("({0})请求成功,将文件{1}保存到临时文件夹{2}下。",
                                                                                      currDwonloadFileTempId,
                                                                                      downloadOneFileResponse.downloadFileInfo
                                                                                          .fileFullName,
                                                                                      item.TempPathDownload));
                                    // The paths are joined by plain concatenation, so
                                    // TempPathDownload must end with a directory separator. For
                                    // example, "tmp\" and "c.xml" give "tmp\c.xml.tmp". The ".tmp"
                                    // suffix keeps the partly written file apart from the final
                                    // name.
                                    string currFileTempPath = item.TempPathDownload + downloadFileName + ".tmp";
                                    //将filebyte写入到文件
                                    ResultInfo fileWriteResult = WebServiceCryptographyHelper.Base64DecodeFile(currFileTempPath,
                                        downloadOneFileResponse.downloadFileInfo.fileBase64);
                                    if (fileWriteResult.Success)
                                    {
                                        // The MIME type decides the handling. ZIP is unpacked, XML
                                        // is moved as it is, and any other type is only reported,
                                        // with no confirmation sent.
                                        if (downloadOneFileResponse.downloadFileInfo.fileMimeType == "application/zip")
                                        {
                                            // The suffix runs from two-digit year to milliseconds,
                                            // so repeated downloads of the same name unpack into
                                            // separate folders.
                                            string currTempPath = item.TempPathDownload + downloadFileName + "_" +
                                                                  DateTime.Now.ToString("yyMMddHHmmssfff");
                                            item.EnqueueProcessMessage(new ProcessMessageItem("解压缩到临时文件夹{0}",
                                                                                              currTempPath));
                                            fileWriteResult = ZipHelper.UnzipFile(
                                                currFileTempPath,
                                                currTempPath);
                                            if (fileWriteResult.Success)
                                            {
                                                // The "*.*" pattern matches every file in the
                                                // extraction folder and its subfolders.
                                                List<string> currUnzipDownloadList =
                                                    CreateFileListOfPathrRecv(currTempPath, "*.*");
                                                // UnzipFile returns the extracted entries as a
                                                // List<string> in Data. Their count is compared with
                                                // what is actually on disk before anything is moved.
                                                int currLoadedCount = ((List<string>) fileWriteResult.Data).Count;
                                                // Files are moved and the service is confirmed only
                                                // when the counts match. On a mismatch nothing is
                                                // moved and no confirmation is sent, so the file
                                                // stays waiting on the service, yet the temporary
                                                // files below are still deleted.
                                                if (currUnzipDownloadList.Count == currLoadedCount)
                                                {
                                                    item.EnqueueProcessMessage("解压缩后文件数量({0})与文件夹内数量一致",
                                                                               currUnzipDownloadList.Count);
                                                    // The loop runs from the last index down because
                                                    // each entry is removed as it is moved. Removing at
                                                    // the end keeps the lower indices valid.
                                                    for (int i = currUnzipDownloadList.Count - 1; i >= 0; i--)
                                                    {
                                                        string sourceFileName = currUnzipDownloadList[i];
                                                        // Path.GetFileName drops any subfolder from the
                                                        // archive, so every extracted file lands directly in
                                                        // the receive folder.
                                                        string targetFileName = item.RecvPathDownload +
                                                                                Path.GetFileName(
                                                                                    currUnzipDownloadList[i]);
                                                        item.EnqueueProcessMessage(
                                                            new ProcessMessageItem("将文件{0}移动到下行报文文件夹{1}",
                                                                                   sourceFileName, targetFileName));
                                                        fileHelper.ForceMoveFile(sourceFileName, targetFileName,
                                                                                 item);
                                                        currUnzipDownloadList.Remove(sourceFileName);
                                                    }
                                                    // Confirmation is sent only after all extracted
                                                    // files are moved. A rejected confirmation is only
                                                    // reported, and the moved files stay in place.
                                                    enteDownloadSuccessResponse notifyRespose = webServiceRecv.notifyBridazaDownloadSuccess(enteLoginInfo, currDwonloadFileTempId, null);
                                                    if (notifyRespose.defaultResponse.respCode == "0000")
                                                    {
                                                        item.EnqueueProcessMessage("({0})回执发送成功！",currDwonloadFileTempId);
                                                    }
                                                    else
                                                    {
                                                        item.EnqueueProcessMessage("发送回执失败！响应：{0},{1},{2}",
                                                                                   notifyRespose.defaultResponse.
                                                                                       respCode,
                                                                                   notifyRespose.defaultResponse.
                                                                                       procMessage,
                                                                                   notifyRespose.defaultResponse.
                                                                                       respDateTime);
                                                    }
                                                }
                                                else
                                                {
                                                    item.EnqueueProcessMessage(
                                                        String.Format("解压文件数量{0}和当前文件夹数量不一致{1}",
                                                                      currUnzipDownloadList.Count, currLoadedCount));
                                                }
                                                // The ZIP file and its extraction folder are deleted
                                                // after both a matching and a mismatching count.
                                                item.EnqueueProcessMessage("移除临时压缩文件[{0}]", currFileTempPath);
                                                fileHelper.DeleteFileCustom(currFileTempPath, item);
                                                item.EnqueueProcessMessage("移除临时文件夹[{0}]", currTempPath);
                                                fileHelper.DeleteDirectoryCustom(currTempPath, item);
                                            }
                                            else
                                            {
                                                // When unpacking fails, no file is moved and no
                                                // confirmation is sent.
                                                item.EnqueueProcessMessage(new ProcessMessageItem("解压缩文件({0})失败！",
                                                    currFileTempPath));
                                            }
                                        }
                                        else if (downloadOneFileResponse.downloadFileInfo.fileMimeType ==
                                                 "application/xml")
                                        {
                                            item.EnqueueProcessMessage(new ProcessMessageItem("将文件{0}移动到下行报文文件夹{1}",
                                                                                   downloadOneFileResponse.
                                                                                       downloadFileInfo.fileFullName, item.RecvPathDownload));
                                            // The XML file keeps its service name without the
                                            // ".tmp" suffix. For example, "tmp\c.xml.tmp" becomes
                                            // "c.xml" in the receive folder.
                                            string sourceFileName = currFileTempPath;
                                            string targetFileName = item.RecvPathDownload +
                                                                            Path.GetFileName(downloadFileName);
                                            fileHelper.ForceMoveFile(sourceFileName, targetFileName, item);
                                            item.EnqueueProcessMessage("移除临时文件[{0}]", currFileTempPath);
                                            // The temporary path is deleted after the move, so the
                                            // move must have left nothing at that path for the
                                            // delete to remove.
                                            fileHelper.DeleteFileCustom(currFileTempPath, item);
                                            // As with ZIP files, confirmation follows the move,
                                            // and a rejected confirmation is only reported.
                                            enteDownloadSuccessResponse notifyRespose = webServiceRecv.notifyBridazaDownloadSuccess(enteLoginInfo, currDwonloadFileTempId, null);
                                            if (notifyRespose.defaultResponse.respCode == "0000")
                                            {
                                                item.EnqueueProcessMessage("({0})回执发送成功！", currDwonloadFileTempId);
                                            }
                                            else
                                            {
                                                item.EnqueueProcessMessage("发送回执失败！响应：{0},{1},{2}",
                                                                           notifyRespose.defaultResponse.
                                                                               respCode,
                                                                           notifyRespose.defaultResponse.
                                                                               procMessage,
                                                                           notifyRespose.defaultResponse.
                                                                               respDateTime);
                                            }
                                        }
                                        else
                                        {
                                            item.EnqueueProcessMessage(new ProcessMessageItem(
                                                                           MessageLevelEnum.ParsingError,
                                                                           "未知文件MIME类型[{0}]!",
                                                                           downloadOneFileResponse.
                                                                               downloadFileInfo.fileFullName));
                                        }
                                    }
                                    else
                                    {
                                        // The file is not confirmed, so the service offers it again.
                                        item.EnqueueProcessMessage(new ProcessMessageItem(MessageLevelEnum.ParsingError, "保存文件{0}失败：{1}",
                                                                                          currFileTempPath, fileWriteResult.FailReason));
                                    }
                                }
                                else
                                {
                                    if (downloadOneFileResponse.defaultResponse != null)
                                    {
                                        if (downloadOneFileResponse.downloadFileInfo != null)
                                        {
                                            item.EnqueueProcessMessage("响应：{0},{1},{2},{3}",
                                                                   downloadOneFileResponse.defaultResponse.respCode,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       procMessage,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       respDateTime,
                                                                   downloadOneFileResponse.downloadFileInfo.
                                                                       fileFullName);
                                            Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(string.Format("响应：{0},{1},{2},{3}",
                                                                   downloadOneFileResponse.defaultResponse.respCode,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       procMessage,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       respDateTime,
                                                                   downloadOneFileResponse.downloadFileInfo.
                                                                       fileFullName));
                                        } 
                                        else
                                        {
                                            item.EnqueueProcessMessage("响应：{0},{1},{2}",
                                                                   downloadOneFileResponse.defaultResponse.respCode,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       procMessage,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       respDateTime);
                                            Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(string.Format("响应：{0},{1},{2}",
                                                                   downloadOneFileResponse.defaultResponse.respCode,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       procMessage,
                                                                   downloadOneFileResponse.defaultResponse.
                                                                       respDateTime));
                                        }
                                    }
                                    else
                                    {
                                        item.EnqueueProcessMessage("响应：response.defaultResponse = null");
                                        Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(string.Format("响应：response.defaultResponse = null"));
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(string.Format("文件[{0}]下载失败，本批次不再处理。\n{1},\n{2}", currDwonloadFileTempId,ex.Message,ex.StackTrace));
                                item.EnqueueProcessMessage(string.Format("文件[{0}]下载失败，本批次不再处理。", currDwonloadFileTempId));
                            }
                        }
                        finally
                        {
                            currDownloadFileList.Remove(currDwonloadFileTempId);
                            item.TotalProcessCount += 1;
                            item.ProcessCount += 1;
                        }
                        // A stop request is acted on after each file, so at most one file is in
                        // progress when the item stops.
                        if (item.IsTryStopping || item.IsServerTryStopping)
                        {
                            item.ChangeToStopStatus();
                            if (webServiceRecv != null)
                            {
                                webServiceRecv.Dispose();
                            }
                            return;
                        }
                        // The wait between single file requests is RecvRequestFrequency, not the
                        // scan frequency.
                        if (item.IsRunning && !item.IsTryStopping && !item.IsServerTryStopping)
                        {
                            item.IsProcess = false;
                            Thread.Sleep(item.RecvRequestFrequency);
                        }
                    }
                }
                catch (WebException webex)
                {
                    Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(webex.Message + webex.StackTrace);
                    item.EnqueueProcessMessage(webex.Message);
                    if (tryCountCurr < tryCountAll)
                    {
                        tryCountCurr++;
                        item.EnqueueProcessMessage("请求文件失败，准备第{0}次重试.", tryCountCurr);
                        Thread.Sleep(item.RecvRequestFrequency);
                    }
                    else
                    {
                        item.FatalError = webex.Message;
                        item.ChangeToStopStatus();
                        if (webServiceRecv != null)
                        {
                            webServiceRecv.Dispose();
                        }
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Bridaza.Transmit.UI.WebServiceRecvHelper.log.Error(ex.Message + ex.StackTrace);
                    item.EnqueueProcessMessage(ex.Message + ex.StackTrace);
                    Thread.Sleep(item.RecvRequestFrequency);
                    continue;
                }
                // After a normal scan, a stop request ends the method here instead of waiting a
                // full scan interval first.
                if (item.IsTryStopping || item.IsServerTryStopping)
                {
                    item.ChangeToStopStatus();
                    if (webServiceRecv != null)
                    {
                        webServiceRecv.Dispose();
                    }
                    return;
                }
                item.IsProcess = false;
                // With RecvScanFrequency set to 10000 above, a new scan starts about 10 s after
                // the previous one ends.
                Thread.Sleep(item.RecvScanFrequency);
            }
            // Only a stop request calls ChangeToStopStatus here. If IsRunning turned false on its
            // own, the client is just disposed.
            if (item.IsTryStopping || item.IsServerTryStopping)
            {
                item.ChangeToStopStatus();
                if (webServiceRecv != null)
                {
                    webServiceRecv.Dispose();
                }
            }
            else
            {
                if (webServiceRecv != null)
                {
                    webServiceRecv.Dispose();
                }
            }
        }

        /// <summary>
        /// Passes each FileHelper message on with this helper as the sender, so subscribers see
        /// messages from one source.
        /// </summary>
        private void fileHelper_MessageProducted(object sender, MessageProductedEventArgs e)
        {
            OnMessageProducted(this, e);
        }

        /// <summary>
        /// Lists every file under path and its subfolders. An empty or null pattern returns all
        /// files. A missing path makes the Directory call throw.
        /// </summary>
        public static List<string> CreateFileListOfPathrRecv(string path, string searchPattern)
        {
            // SearchOption.AllDirectories makes the result include files in nested folders, such
            // as those from a ZIP with subfolders.
            string[] allFoundFiles = string.IsNullOrEmpty(searchPattern)
                                         ? Directory.GetFiles(path, "*", SearchOption.AllDirectories)
                                         : Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
            // The array is copied into a List so that callers can remove entries as they handle
            // them, as the ZIP move loop does.
            List<string> tmp = new List<string>();
            tmp.AddRange(allFoundFiles);
            return tmp; 
        }
    }
}
