/*
 * Timer handler that uploads the previous day's error log. It finds that day's error.log beside
 * the running assembly, trims it in place to its last 3000 lines once it is over 100 bytes, and
 * zips it into a per-day upload folder. It then posts the zip with the configured user name to the
 * server's save-file endpoint. Only failures during the upload itself are caught and logged;
 * failures while reading, rewriting or zipping propagate to the caller.
 */
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using System.IO;
using System.Reflection;


namespace Bridaza.Transmit.Business
{
    class ErrorLogUpload
    {
        private static Log4netHelper log = Log4netHelper.GetLog4netHelper(typeof(ErrorLogUpload));

        /// <summary>
        /// The sender and event arguments are never read, so the method can also be called directly
        /// with nulls.
        /// </summary>
        public static void UploadErrorFile(object sender, ElapsedEventArgs e)
        {
            // The dictionary is fetched only as a guard; none of its values are used afterwards.
            Dictionary<ConfigNames, Object> configDictionary = ConfigHelper.getConfig();
            if (configDictionary == null)
            {
                return;
            }
            // Yesterday is computed from the local clock, so a run just after midnight processes
            // the day that just ended.
            DateTime yeserdayTime = DateTime.Now.AddDays(-1);
            string exeFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            //日志文件存放路径
            string logFilePath = exeFilePath + @"\logs";

            string uploadAddr = ConfigHelper.serverUrl + @"/server/logger/saveFile";

            //创建昨天需要上传的日志目录
            string uploadLogRoot = exeFilePath + @"\uploadLog\" + yeserdayTime.Year + yeserdayTime.Month + yeserdayTime.Day;
            if (!Directory.Exists(uploadLogRoot))
            {
                Directory.CreateDirectory(uploadLogRoot);
            }

            string errorLogFilePath = logFilePath + @"\" + yeserdayTime.Year + yeserdayTime.Month + yeserdayTime.Day + @"\error.log";
            if (File.Exists(errorLogFilePath))
            {
                FileInfo errorLogFileInfo = new FileInfo(errorLogFilePath);

                //只取最后3000行的日志内容
                if (errorLogFileInfo.Length > 100)
                {
                    List<string> tempErrorLogFileContents = new List<string>();
                    int totleLines = 0;
                    // The first pass only counts lines, so the second pass knows how many to skip.
                    using (StreamReader sr = new StreamReader(errorLogFilePath, System.Text.Encoding.UTF8))
                    {
                        while (!sr.EndOfStream)
                        {
                            sr.ReadLine();
                            totleLines++;
                        }
                    }

                    using (StreamReader sr = new StreamReader(errorLogFilePath, System.Text.Encoding.UTF8))
                    {
                        int lines = 0;
                        while (!sr.EndOfStream)
                        {
                            // Only skipped lines increment the counter, so once the threshold is
                            // reached every remaining line is kept. With 5000 lines, 2000 are
                            // skipped and 3000 kept. With 3000 or fewer, the threshold is zero or
                            // negative and all lines are kept.
                            if (lines >= totleLines - 3000)
                            {
                                tempErrorLogFileContents.Add(sr.ReadLine());
                            }
                            else
                            {
                                sr.ReadLine();
                                lines++;
                            }
                        }
                    }

                    //保存最后3000行日志
                    using (StreamWriter sw = new StreamWriter(errorLogFilePath, false, Encoding.UTF8))
                    {
                        for (int i = 0; i < tempErrorLogFileContents.Count; i++)
                        {
                            sw.WriteLine(tempErrorLogFileContents[i]);
                        }
                    }

                    ZipHelper.ZipFile(errorLogFilePath, uploadLogRoot + @"/error.zip");
                }
                else
                {
                    ZipHelper.ZipFile(errorLogFilePath, uploadLogRoot + @"/error.zip");
                }

                Dictionary<string, string> postParameters = new Dictionary<string, string>();

                string userName = ConfigHelper.GetUserName();
                postParameters.Add("userName", userName);

                try
                {
                    UploadParameterType uploadPara = new UploadParameterType();
                    uploadPara.Encoding = Encoding.UTF8;
                    uploadPara.Url = uploadAddr;
                    // The stream is opened on the zip just written into the upload folder.
                    uploadPara.UploadStream = new FileStream(uploadLogRoot + @"/error.zip", FileMode.Open, FileAccess.Read);
                    uploadPara.FileNameValue = "error.zip";
                    uploadPara.PostParameters = postParameters;
                    HttpUtility.UploadFile(uploadPara);
                }
                catch (System.Exception ex)
                {
                    log.Error(ex.Message);
                }
            }
        }
    }
}
