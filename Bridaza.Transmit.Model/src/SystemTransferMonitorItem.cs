/*
 * Ties one system's upload and download monitors to the parameters they run with. Each monitor is
 * created lazily on first access of its property and announced with an INFO message. Its
 * MessageProducted events are then re-raised from this object, so listeners here see both
 * monitors' messages with this item as sender. RefreshParameters copies values from a shared
 * parameter dictionary and a MessageInfo into private fields, exposed through read-only PARAM_
 * properties, and then passes the dictionary to both monitors. ClearRunningParameters resets those
 * fields. IsRunning and ClearEvents also go through the monitor properties, so calling them
 * creates any monitor not yet made.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using System.Diagnostics;

namespace Bridaza.Transmit.Model
{
    public class SystemTransferMonitorItem : MessageProductedBase
    {

        private static Object lockParamObj = new object();

        private string _certFilePath = "";

        private string _certPassword = "";

        private string _userName = "";

        private string _userPassword = "";

        private string _projectEName = "";

        private string _msgType = "";

        private bool _cardSign = false;

        /// <summary>
        /// Starts as its own empty list, but RefreshParameters may replace it with the very list
        /// held by MessageInfo. After that, ClearRunningParameters empties that shared list itself.
        /// </summary>
        private List<string> _prefixForSign = new List<string>();

        /// <summary>
        /// Set only in RefreshParameters, from STRING_STOP_CLIENT_FLAG, and true only when that
        /// value's text is exactly "1".
        /// </summary>
        private bool _isServerTryStop = false;

        private string _fileNamePattern = "";

        public string SystemId
        {
            get;
            set;
        }

        public string SystemName
        {
            get;
            set;
        }

        public string SystemTitle
        {
            get;
            set;
        }

        private TransferMonitorItem _uploadTransferMonitor ;
        public TransferMonitorItem UploadTransferMonitor
        {
            get
            {
                // The creation notice is raised from this item directly. The subscription that
                // follows routes every later message from the monitor through
                // _uploadTransferMonitor_MessageProducted.
                if (_uploadTransferMonitor == null)
                {
                    _uploadTransferMonitor = new TransferMonitorItem(this, TransferType.Upload);
                    OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.INFO, "[{0},{1},{2}]监控对象创建。",
                           _uploadTransferMonitor.MonitorId, this.SystemTitle, _uploadTransferMonitor.MonitorTransferType.ToString()));

                    _uploadTransferMonitor.MessageProducted += _uploadTransferMonitor_MessageProducted;
                }

                return _uploadTransferMonitor;
            }

            
        }

        void _uploadTransferMonitor_MessageProducted(object sender, MessageProductedEventArgs e)
        {
            Debug.WriteLine("_uploadTransferMonitor_MessageProducted");
            // Re-raises with this item as sender, passing the monitor's args on unchanged.
            OnMessageProducted(this, e);
        }

        private TransferMonitorItem _downloadTransferMonitor;
        public TransferMonitorItem DownloadTransferMonitor
        {
            get
            {
                if (_downloadTransferMonitor == null)
                {
                    // Mirrors the upload property: build with this item as owner, announce, then
                    // subscribe for forwarding.
                    _downloadTransferMonitor = new TransferMonitorItem(this, TransferType.Download);
                    OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.INFO, "[{0},{1},{2}]监控对象创建。",
                        _downloadTransferMonitor.MonitorId, this.SystemTitle, _downloadTransferMonitor.MonitorTransferType.ToString()));

                    _downloadTransferMonitor.MessageProducted += _downloadTransferMonitor_MessageProducted;
                }
                return _downloadTransferMonitor;
            }
        }

        void _downloadTransferMonitor_MessageProducted(object sender, MessageProductedEventArgs e)
        {
            Debug.WriteLine("_downloadTransferMonitor_MessageProducted");
            OnMessageProducted(this, e);
        }

        public void ClearEvents()
        {
            // Going through the properties creates either monitor if it does not exist yet, before
            // its events are cleared.
            this.UploadTransferMonitor.ClearEvents();
            this.DownloadTransferMonitor.ClearEvents();
             
        }

        public String PARAM_Cert_File_Path
        {
            get
            {
                return _certFilePath;
            }
        }

        public String PARAM_Cert_Password
        {
            get
            {
                return _certPassword;
            }
        }

        public String PARAM_User_Name
        {
            get
            {
                return _userName;
            }
        }

        public String PARAM_User_Password
        {
            get
            {
                return _userPassword;
            }
        }

        public string PARAM_Project_EName
        {
            get
            {
                return _projectEName;
            }
        }

        public String PARAM_Msg_Type
        {
            get
            {
                return _msgType;
            }
        }

        public Boolean PARAM_CARD_SIGN
        {
            get
            {
                return _cardSign;
            }
        }

        public string PARAM_CARD_PASSWORD {
            get {
                // Read from the TransferMonitorManageModel singleton on every access, so it
                // follows later changes there and is not touched by ClearRunningParameters.
                TransferMonitorManageModel app = TransferMonitorManageModel.GetSingletonInstance();
                return app.ICCardPassword;
            
            }
        }

        public List<String> PARAM_PREFIX_OF_SIGN
        {
             get
             {
                 return this._prefixForSign;
             }
        }
        

        public string FILE_NAME_PATTERN
        {
            get
            {
                return _fileNamePattern;
            }
        }
        


        public bool IsRunning
        {
            get
            {
                // Reading this creates either monitor if it is absent.
                return this.DownloadTransferMonitor.IsRunning || this.UploadTransferMonitor.IsRunning;
            }
        }


        /// <summary>
        /// 服务器端是否通知客户端退出,在进行配置的时候再做判断，因为每次配置的时候会从服务下载最新的配置信息
        /// </summary>
        public bool IsServerTryStop
        {
            get
            {
                return _isServerTryStop;
            }
        }


        public void RefreshParameters(Dictionary<ConfigNames, Object> parameters, MessageInfo messageInfo)
        {
             // Every call blocks the calling thread for 500 ms, even when nothing has changed.
             Thread.Sleep(500);

             // The lock is taken on the dictionary object itself, so any other code locking the
             // same dictionary waits while values are copied here and handed to both monitors.
             lock (parameters)
             {
                 foreach (KeyValuePair<ConfigNames, Object> kv in parameters)
                 {
                     // Keys not listed are ignored here but still reach the monitors below. A null
                     // value under a string key makes ToString throw, and BOOL_IS_SIGN must hold a
                     // boxed bool or the cast throws.
                     switch (kv.Key)
                     {
                         case ConfigNames.STRING_CERT_PATH: _certFilePath = kv.Value.ToString(); break;
                         case ConfigNames.STRING_CERT_PASSWORD: _certPassword = kv.Value.ToString(); break;
                         case ConfigNames.STRING_USER_NAME: _userName = kv.Value.ToString(); break;
                         case ConfigNames.STRING_USER_PASSWORD: _userPassword = kv.Value.ToString(); break;
                         // This value is overwritten below once it is combined with
                         // messageInfo.isSign.
                         case ConfigNames.BOOL_IS_SIGN: _cardSign = (Boolean)kv.Value; break;
                         case ConfigNames.STRING_STOP_CLIENT_FLAG: _isServerTryStop = kv.Value.ToString().Equals("1"); break;
                     }
                 }
                
                 this.SystemId = messageInfo.sysId;
                 // SystemName and _projectEName both take sysId, the same value as SystemId, while
                 // SystemTitle takes the display name.
                 this.SystemName = messageInfo.sysId;
                 this.SystemTitle = messageInfo.ShowName;
                _projectEName = messageInfo.sysId;
                 _msgType = messageInfo.MsgType;
                // The indexer requires BOOL_IS_SIGN to be present, otherwise it throws
                // KeyNotFoundException. Signing is on only when both the parameter and the message
                // type ask for it, so true with false gives false.
                _cardSign = (bool)parameters[ConfigNames.BOOL_IS_SIGN] && messageInfo.isSign;
               _fileNamePattern = messageInfo.sendFileNamePattern;
               // When signing is off or no prefixes are given, the previous prefix list is kept as
               // it was.
               if (_cardSign && messageInfo.SignPrefix !=null)
               {
                   _prefixForSign = messageInfo.SignPrefix; //前缀可以从服务器端更新。
               }

                 // The monitors refresh only after this item's fields are set, still inside the
                 // lock.
                 UploadTransferMonitor.RefreshParameters(parameters);
                 DownloadTransferMonitor.RefreshParameters(parameters);
             }



        }

        /// <summary>
        /// 清除执行界面上的提示
        /// </summary>
        public void ClearRunningParameters()
        {
            // Only the values copied in RefreshParameters are reset here. IsServerTryStop,
            // SystemId, SystemName and SystemTitle keep their last values.
            _cardSign =false;
            _certFilePath = "";
            _certPassword = "";
            _msgType = "";
            _prefixForSign.Clear();
            _projectEName = "";
            _userName = "";
            _userPassword = "";
            _fileNamePattern = "";
        }
    }
}
