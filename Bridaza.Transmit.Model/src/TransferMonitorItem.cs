/*
 * Tracks one upload or download monitor that belongs to a SystemTransferMonitorItem. It holds the
 * run state (running, stop requested, processing), progress counters, a bounded in-memory message
 * log, polling intervals and working directories. Start, TryStop and ChangeToStopStatus form a
 * cycle: Start refuses while running or while a stop is pending, TryStop only raises a flag, and
 * ChangeToStopStatus clears every flag and raises onStopped. RefreshParameters takes the
 * server-supplied ConfigNames dictionary, converts seconds to milliseconds, resolves the
 * directories from the parent's SystemId or from a matching custom entry, and creates them.
 * Messages go through EnqueueProcessMessage, which logs them and re-raises them through
 * OnMessageProducted, while CheckParamtersConfiged checks the parent's settings before use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Bridaza.Transmit.Model
{
    /// <summary>
    /// 每一个系统监控项目，
    /// 根据客户端的需求，有两种
    /// 上传和下载
    /// 这两种类型的检查参数是不一样的
    /// 所以要分开，检查类型通过transferType记录
    /// </summary>
    public class TransferMonitorItem:MessageProductedBase
    {
        /// <summary>
        /// A new GUID string is generated per instance in the constructor and tags the debug and
        /// stop messages of this monitor.
        /// </summary>
        private string _monitorId = "";//每次启动都产生新的ID

        public string MonitorId
        {
            get { return _monitorId; }
        }
        

        /// <summary>
        /// 获得父亲引用
        /// </summary>
        public SystemTransferMonitorItem GetParentReference()
        {
            return _parentItem;
        }
        /// <summary>
        /// Set once in the constructor; nearly every path, title and parameter lookup below goes
        /// through it, so it must not be null.
        /// </summary>
        private SystemTransferMonitorItem _parentItem = null;

        /// <summary>
        /// 当前是否正在处理中
        /// </summary>
        public bool IsProcess
        {
            get
            {
                return _isProcessing;
            }
            set
            { 
                _isProcessing = value;
            }
        }

        /// <summary>
        /// 上一次的开始时间
        /// 当文件发送完毕之后，再次启动的时间
        /// 按绝对时间计算
        /// 发送文件的时候，要把这个时间打印到日志上
        /// 这样管理员就知道了上次启动的时间，也知道本次结束的时间
        /// 这样就知道了每次一次的发送时间
        /// 从而知道性能
        /// </summary>
        private DateTime lastStartTime = new DateTime(2000,1,1);
        public DateTime LastStartTime
        {
            get { return lastStartTime; }
        }
        /// <summary>
        /// Holds the most recent process messages, oldest first, and also serves as the lock object
        /// for every read and write of itself.
        /// </summary>
        private Queue<ProcessMessageItem> _messageQueue = new Queue<ProcessMessageItem>();
        /// <summary>
        /// 消息队列的最大个数
        /// </summary>
        public int MaxQueueLength = 10;


        /// <summary>
        /// All three are raised synchronously: onStarted from Start, onStopped from
        /// ChangeToStopStatus, and onProcessCountChanged from every ProcessCount assignment.
        /// </summary>
        public event Action<TransferMonitorItem> onStarted, onStopped, onProcessCountChanged;

        /// <summary>
        /// _isRunning and _tryStopping together give the three states reported by GetCurrentStatus;
        /// only Start sets running, only TryStop sets stopping, and ChangeToStopStatus clears both.
        /// </summary>
        private bool _isRunning = false;
        private bool _tryStopping = false;
        /// <summary>
        /// 加一个标志类型,
        /// 每个监控可能有上传和下载类型的
        /// </summary>
        private TransferType transferType;

        public TransferType MonitorTransferType
        {
            get { return transferType; }            
        }


        private bool _isProcessing = false;

        /// <summary>
        /// 构造函数，
        /// TransferMonitorItem上一级是
        /// SystemTransferMonitorItem
        /// </summary>
        /// <param name="parentItem"></param>
        public TransferMonitorItem(SystemTransferMonitorItem parentItem,TransferType transferType)
        {
            this._monitorId = Guid.NewGuid().ToString();
            this._parentItem = parentItem;
            this._isRunning = false;
            this._tryStopping = false;
            this._isProcessing = false;
            // Assigning through the property invokes onProcessCountChanged, which has no
            // subscribers yet at this point.
            this.ProcessCount = 0;
            this.TotalProcessCount = 0;
            this.transferType = transferType;
            // SystemTitle is read here, so a null parentItem throws NullReferenceException already
            // at construction.
            Debug.WriteLine(string.Format("[{0},{1},{2}]监控对象创建。", MonitorId, _parentItem.SystemTitle, this.MonitorTransferType.ToString()));
        }
        /// <summary>
        /// 操作是否已经启动了
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
        }

        /// <summary>
        /// 是否正在尝试停止操作
        /// </summary>
        public bool IsTryStopping
        {
            get { return _tryStopping; }
        }

        /// <summary>
        /// 是否服务端正在尝试停止
        /// </summary>
        public bool IsServerTryStopping
        {
            get
            {
                // Delegates to the parent, so every monitor of the same system sees the same
                // server stop request.
                return GetParentReference().IsServerTryStop;
            }
        }

        /// <summary>
        /// 启动监控
        /// </summary>
        public void Start()
        {
            ResultInfo resultInfo = new ResultInfo();

            // Start is refused while already running and also while a stop is pending; a pending
            // TryStop must be completed with ChangeToStopStatus before a restart can succeed.
            if (_isRunning)
            {
                resultInfo.Success = false;
                resultInfo.FailReason = "当前正在运行中";
            }
            else if (_tryStopping)
            {
                resultInfo.Success = false;
                resultInfo.FailReason = "正在尝试停止";
            }
            else
            {
                _isRunning = true;
                _tryStopping = false;

                resultInfo.Success = true;
                resultInfo.Data = "启动成功";
                // The start time is recorded whether or not anyone listens to onStarted.
                this.lastStartTime = DateTime.Now;
                if (null != onStarted)
                {
                    onStarted(this);
                }
            }

            // The outcome is reported at DEBUG level: the failure reason when one was set,
            // otherwise the success text held in Data.
            this.OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.DEBUG, string.IsNullOrEmpty(resultInfo.FailReason) ? resultInfo.Data.ToString() : resultInfo.FailReason));

        }
        /// <summary>
        /// 发出一个请求停止的信号
        /// </summary>
        public void TryStop()
        {
            // Only raises a flag; IsRunning stays true and the status reads as stopping until
            // ChangeToStopStatus is called.
            _tryStopping = true;
        }

        /// <summary>
        /// 改成停止的状态
        /// </summary>
        public void ChangeToStopStatus()
        {
            ///在改成停止状态之前
            ///要给之前的状态进行复位处理
            _isProcessing = false;
            // The flags are cleared before the stop message and onStopped, so handlers already see
            // IsRunning as false and a following Start is accepted.
            _isRunning = false;
            _tryStopping = false;
            this.EnqueueProcessMessage("[{0},{1},{2}]停止处理。", MonitorId, _parentItem.SystemTitle,this.MonitorTransferType.ToString());
            if (null != onStopped)
            {
                onStopped(this);
            }
        }

        /// <summary>
        /// 清除所有的事件订阅
        /// </summary>
        public void ClearEvents()
        {
            // Detaches every listener of the three events at once, so handlers subscribed earlier
            // are no longer invoked.
            onStarted = null;
            onStopped = null;            
            onProcessCountChanged = null;
        }


        /// <summary>
        /// 当前文件夹下还剩多少个文件没有处理
        /// </summary>
        public int UnprocessCount
        {
            // Serves as the denominator of ProcessBarValue; nothing in this class assigns it.
            get;
            set;
        }


        private int _processCount = 0;
        /// <summary>
        /// 已经处理了多少个进度了
        /// </summary>
        public int ProcessCount
        {
            get { return _processCount; }
            set { 
                // The handler fires on every assignment, even when the value is unchanged.
                _processCount = value;
                if (null != onProcessCountChanged)
                {
                    onProcessCountChanged(this);
                }
            }
        }

        /// <summary>
        /// 一共处理了多少个
        /// 系统启动时候或暂停时候，重置
        /// 平时累加
        /// </summary>
        public int TotalProcessCount
        {
            get;
            set;
        }

        /// <summary>
        /// 当前的进度条位置
        /// 计算公式 0<=值<=100
        /// </summary>
        public int ProcessBarValue
        {
            get {
                
                // Integer percentage of ProcessCount over UnprocessCount, or 0 when UnprocessCount
                // is 0. For example, 5 of 4 gives 125, which is clamped to 100, and 3 of 400 gives
                // 0, which is raised to 1 so that any progress shows.
                int value = this.UnprocessCount == 0 ? 0 : this.ProcessCount * 100 / this.UnprocessCount;

                if (value >= 100)
                    value = 100;
                if (value == 0 && this.ProcessCount > 0)
                    value = 1;

                return value;
            }
        }


        /// <summary>
        /// 把一些消息添加到队列中
        /// 最大容量不可超过MaxQueueLength
        /// </summary>
        /// <param name="item"></param>
        public void EnqueueProcessMessage(ProcessMessageItem item)
        {
            // Stamps the owning system's title and the transfer direction onto the caller's item
            // before it is queued.
            item.SystemTitle = GetParentReference().SystemTitle;
            item.TransferType = this.transferType.ToString();
            lock (_messageQueue)
            {
                // When the queue is full, the oldest entry is dropped first: with MaxQueueLength
                // 10, the eleventh message evicts the first, which keeps the count at the limit.
                if (_messageQueue.Count >= MaxQueueLength)
                {
                    _messageQueue.Dequeue();
                }

                _messageQueue.Enqueue(item);
            }

            // Logging and event raising happen outside the lock, so handlers that run long do not
            // hold up readers of the queue.
            log.Info(item.ToString());
            string message = string.Format("{0}|{1}，{2}", item.SystemTitle, item.TransferType, item.Message);

            this.OnMessageProducted(this, new MessageProductedEventArgs(item.MessageLevel, message));
        }

        /// <summary>
        /// 把一些普通的消息添加到队列中
        /// </summary>
        /// <param name="message"></param>
        /// <param name="args"></param>
        public void EnqueueProcessMessage(string message, params object[] args)
        {
            // Formats the text through ProcessMessageItem's constructor with the given args, then
            // hands the item to the other overload.
            ProcessMessageItem item = new ProcessMessageItem(message, args);
            item.SystemTitle = GetParentReference().SystemTitle;
            item.TransferType = this.transferType.ToString();
            this.EnqueueProcessMessage(item);
        }

        /// <summary>
        /// 获取当前所有的信息
        /// 并且拼接成字符串
        /// </summary>
        public List<string> ReadProcessMessage()
        {
            // Returns a snapshot copy taken under the lock, oldest message first; later enqueues
            // do not change the returned list.
            List<string> messageList = new List<string>();
            lock (_messageQueue)
            {
                foreach (ProcessMessageItem item in _messageQueue)
                {
                    messageList.Add(item.ToString());
                }
            }

            return messageList;
        }

        /// <summary>
        /// 获得当前的状态：
        /// stop:停止状态
        /// stoppping：正在尝试停止
        /// running：正在运行
        /// </summary>
        public string GetCurrentStatus()
        {
            // Not running takes precedence over a pending stop, so a flag set by TryStop on an
            // idle monitor still reads as stopped.
            if (!this.IsRunning)
                return "已停止";
            else if (this._tryStopping)
                return "停止中";
            else
                return "处理中";
        }


        private string param_RootPath = "";
        /// <summary>
        /// 从客户端传过来的参数
        /// </summary>
        public string RootPath
        {
            get
            {
                // Normalises to exactly one trailing backslash: both "D:\Msg\\" and "D:\Msg" give
                // "D:\Msg\". Before RefreshParameters the stored value is empty, so this returns a
                // lone backslash.
                return param_RootPath.TrimEnd('\\') + "\\";
            }
        }
        public string RootPathUploadFixed
        {
            get
            {
                return this.RootPath;
            }
        }
        /// <summary>
        /// 发送报文的目录
        /// </summary>
        public string SendPathUpload
        {
            get;
            set;
        }
        /// <summary>
        /// 发送报文的临时目录
        /// </summary>
        public string TempPathUpload
        {
            get;
            set;
        }
        /// <summary>
        /// 发送成功的报文的备份目录
        /// </summary>
        public string SuccessPathUpload
        {
            get;
            set;
        }
        /// <summary>
        /// 发送失败的报文的备份目录
        /// </summary>
        public string FailPathUpload
        {
            get;
            set;
        }
        /// <summary>
        /// 接收报文的目录
        /// </summary>
        public string RecvPathDownload
        {
            get;
            set;
        }
        /// <summary>
        /// 接收报文的临时目录
        /// </summary>
        public string TempPathDownload
        {
            get;
            set;

        }

        public string SendPathUploadFixed
        {
            get
            {
                // The fixed layout is the root, then the parent SystemId, then the box name; for
                // example, root D:\Msg and SystemId abc give D:\Msg\abc\OutBox\.
                return RootPathUploadFixed + GetParentReference().SystemId + "\\OutBox\\";
            }
        }


        public string TempPathUploadFixed
        {
            get
            {
                // The upload and download temp folders resolve to the same Temp path under the
                // system folder.
                return RootPathUploadFixed + GetParentReference().SystemId + "\\Temp\\";
            }
        }

        public string SuccessPathUploadFixed
        {
            get
            {
                return RootPathUploadFixed + GetParentReference().SystemId + "\\SentBox\\";
            }
        }

        public string FailPathUploadFixed
        {
            get
            {
                return RootPathUploadFixed + GetParentReference().SystemId + "\\FailBox\\";
            }
        }


        public string RootPathDownloadFixed
        {
            get
            {
                return this.RootPath;
            }
        }

        public string RecvPathDownloadFixed
        {
            get
            {
                return RootPathDownloadFixed + GetParentReference().SystemId + "\\InBox\\";
            }
        }


        public string TempPathDownloadFixed
        {
            get
            {
                return RootPathDownloadFixed + GetParentReference().SystemId + "\\Temp\\";
            }
        }

        /// <summary>
        /// 发送的轮询间隔，由对应的端口设置
        /// 不设置或者根本无效的字符串，默认值是6秒(调优之后，请求端口不宜过于频繁)
        /// </summary>
        private int _sendRequestFrequency = 6 * 1000;
        /// <summary>
        /// 接收的轮询间隔
        /// 不设置或者根本无效的字符串，默认值是30秒(调优之后，请求端口不宜过于频繁)
        /// </summary>
        private int _recvRequestFrequecy = 30 * 1000;
        /// <summary>
        /// 针对服务端的接收端口，每一次轮询的时间间隔
        /// 不设置或者根本无效的字符串，默认值是30秒
        /// </summary>
        private int _recvScanFrequency = 30 * 1000;
        /// <summary>
        /// 扫描本地路径的时间间隔，单位是毫秒
        /// 不设置或者根本无效的字符串，默认值是5秒
        /// </summary>
        private int _scanFrequency = 5 * 1000;
        /// <summary>
        /// 设置一个最大的压缩长度
        /// 要根据最大的压缩长度
        /// 来决定，是否应该切换单笔模式。
        /// 现设置1个M
        /// </summary>
        public long ZipMaxLength = 1024*1024*1;
        /// <summary>
        /// 一个单一文件的最大长度
        /// 一般而言是被压缩后的最大值
        /// 比如req.zip
        /// 现设置3个M
        /// </summary>
        public long fileMaxLength = 3*1024*1024;

        /// <summary>
        /// 发送的轮询间隔
        /// </summary>
        public int SendRequestFrequency
        {
            get
            {
                // Non-positive values are replaced by the default both when stored and when read,
                // so callers always get a positive interval in milliseconds.
                return _sendRequestFrequency > 0 ? _sendRequestFrequency : (6 * 1000);
            }
            set
            {
                _sendRequestFrequency = value > 0 ? value : (6 * 1000);
            }
        }
        /// <summary>
        /// 接收的轮询间隔
        /// </summary>
        public int RecvRequestFrequency
        {
            get
            {
                return _recvRequestFrequecy > 0 ? _recvRequestFrequecy : (30 * 1000);
            }
            set
            {
                _recvRequestFrequecy = value > 0 ? value : (30 * 1000);
            }
        }
        public int RecvScanFrequency
        {
            get
            {
                return _recvScanFrequency > 0 ? _recvScanFrequency : (30 * 1000);
            }
            set
            {
                _recvScanFrequency = value > 0 ? value : (30 * 1000);
            }
        }
        public int ScanFrequency
        {
            get
            {
                return _scanFrequency > 0 ? _scanFrequency : (5 * 1000);
            }
            set
            {
                _scanFrequency = value > 0 ? value : (5 * 1000);
            }
        }

        /// <summary>
        /// 从服务端加载进来的参数
        /// </summary>
        /// <param name="parameters"></param>
        public void RefreshParameters(Dictionary<ConfigNames, object> parameters)
        {
            ///传递进来的是秒
            SendRequestFrequency = ((int)parameters[ConfigNames.INT_SEND_INTERVAL]) * 1000;
            // Each key is read with the indexer and unboxed with a direct cast, so every key used
            // here must be present with the matching boxed type; otherwise KeyNotFoundException or
            // InvalidCastException is thrown. Seconds are multiplied by 1000, and a result of 0 or
            // less falls back to the property default, so 0 for the receive interval becomes
            // 30000.
            RecvRequestFrequency = ((int)parameters[ConfigNames.INT_RECV_INTERVAL]) * 1000;

            // Stored as given, without the seconds-to-milliseconds scaling applied to the
            // intervals.
            ZipMaxLength = (int)parameters[ConfigNames.INT_COMPRESS_TYPE_LIMIT];

            RecvScanFrequency = ((int)parameters[ConfigNames.INT_DOWNLOAD_CYCLE_INTERVAL]) * 1000;
            // Must be assigned before the Fixed properties below are read, because they all build
            // on RootPath.
            this.param_RootPath = parameters[ConfigNames.STRING_ROOT_DIRECTORY].ToString();
            ScanFrequency = ((int)parameters[ConfigNames.INT_LOCAL_SCAN_FREQUENCY]) * 1000;

            //根目录信息
            //sysId+"\\OutBox\\" 发送端配置目录
            //sysId+"\\Temp\\" 发送端临时目录
            //sysId+"\\SentBox\\" 发送端备份目录;
            //sysId+"\\FailBox\\" 发送端失败备份目录
            //sysId + "\\InBox\\"; 接收端配置目录
            //sysId + "\\Temp\\"; 接收端临时目录

            //开始默认设置为统一的情况
            this.SendPathUpload = SendPathUploadFixed;
            // The fixed layout is applied first, so it stays in effect when custom directories are
            // not allowed.
            this.SuccessPathUpload = SuccessPathUploadFixed;
            this.FailPathUpload = FailPathUploadFixed;
            this.TempPathDownload = TempPathDownloadFixed;
            this.TempPathUpload = TempPathUploadFixed;

            this.RecvPathDownload = RecvPathDownloadFixed;

            bool allowCustom = (bool)(parameters[ConfigNames.BOOL_ALLOW_CUSTOM_DIRECTORY]);
            if (allowCustom)
            {
                List<CustomDirectionItem> list = parameters[ConfigNames.LIST_CUSTOM_DIRECTORY] as List<CustomDirectionItem>;

                // Matches on the parent's SystemId; if several entries share that id, List.Find
                // returns the first.
                CustomDirectionItem item = list.Find(item0 => item0.sysId == this.GetParentReference().SystemId);

                if (null != item)
                {
                    SendPathUpload = item.outBoxPath.TrimEnd('\\')+"\\";
                    SuccessPathUpload = item.sentBoxPath.TrimEnd('\\') + "\\";
                    FailPathUpload = item.failBoxPath.TrimEnd('\\') + "\\";           
                   
                    // The custom tempBoxPath serves both directions, in the same way that both
                    // temp folders coincide in the fixed layout.
                    TempPathDownload = item.tempBoxPath.TrimEnd('\\')+"\\";
                    TempPathUpload=item.tempBoxPath.TrimEnd('\\')+"\\";

                    RecvPathDownload = item.inBoxPath.TrimEnd('\\')+"\\";
                }
                else 
                {
                    // When custom directories are allowed but no entry matches this system, the
                    // paths are rebuilt from the root directory and come out equal to the fixed
                    // layout; for example, root D:\Msg\ gives D:\Msg\<SystemId>\OutBox\.
                    string baseRoot = ((string)parameters[ConfigNames.STRING_ROOT_DIRECTORY]).TrimEnd('\\');

                    SendPathUpload = string.Format("{0}\\{1}\\{2}\\", baseRoot, GetParentReference().SystemId, "OutBox");
                    SuccessPathUpload = string.Format("{0}\\{1}\\{2}\\", baseRoot, GetParentReference().SystemId, "SentBox");
                    FailPathUpload = string.Format("{0}\\{1}\\{2}\\", baseRoot, GetParentReference().SystemId, "FailBox");
                    TempPathDownload = string.Format("{0}\\{1}\\{2}\\", baseRoot, GetParentReference().SystemId, "Temp");
                    TempPathUpload = string.Format("{0}\\{1}\\{2}\\", baseRoot, GetParentReference().SystemId, "Temp");
                    RecvPathDownload = string.Format("{0}\\{1}\\{2}\\", baseRoot, GetParentReference().SystemId, "InBox");               
                }
                OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.INFO, "使用用户自定义报文目录"));
            }
            else 
            {
                OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.INFO, "使用统一报文目录"));
            }


            //目录创建
            try
            {
                // TempPathDownload is not created separately, because in every branch above it
                // equals TempPathUpload.
                if (!System.IO.Directory.Exists(SendPathUpload))
                {
                    System.IO.Directory.CreateDirectory(SendPathUpload);
                }
                if (!System.IO.Directory.Exists(SuccessPathUpload))
                {
                    System.IO.Directory.CreateDirectory(SuccessPathUpload);
                }
                if (!System.IO.Directory.Exists(FailPathUpload))
                {
                    System.IO.Directory.CreateDirectory(FailPathUpload);
                }
                if (!System.IO.Directory.Exists(TempPathUpload))
                {
                    System.IO.Directory.CreateDirectory(TempPathUpload);
                }

                if (!System.IO.Directory.Exists(RecvPathDownload))
                {
                    System.IO.Directory.CreateDirectory(RecvPathDownload);
                }

            }
            catch (Exception exp)
            {
                // Creation stops at the first directory that fails, and the error is stored in
                // FatalError, which raises an ERROR message, instead of propagating.
                this.FatalError = "创建目录失败！错误：" + exp.Message;
            }
        }

        private string _fatalError;
        /// <summary>
        /// 标记为系统错误
        /// </summary>
        public string FatalError
        {
            get { return _fatalError; }
            set
            {
                _fatalError = value;
                // Assigning an empty string clears the error silently; other values are reported
                // at ERROR level.
                if (value != "")
                    this.OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.ERROR, value));
            }
        }

        /// <summary>
        /// 监测客户端的参数是否配置好了
        /// 并且设置好直接不为空才可以
        /// 根据步骤来判断缺少了什么参数            
        /// </summary>
        /// <returns></returns>
        public ResultInfo CheckParamtersConfiged()
        {
            ResultInfo addresult = new ResultInfo();
            // The checks run in a fixed order and each one is guarded by Success, so only the
            // first missing setting is reported.
            addresult.Success = true;
            //IC卡加签
            if (addresult.Success && this.GetParentReference().PARAM_CARD_SIGN && string.IsNullOrEmpty(this.GetParentReference().PARAM_CARD_PASSWORD))
            {
                // A missing IC card password fails only upload monitors; download monitors pass
                // this check.
                if (this.MonitorTransferType == TransferType.Upload)
                {
                    addresult.Success = false;
                    addresult.FailReason = "需要读卡加签，没有配置IC卡密码！";
                }
            }
            if (addresult.Success && string.IsNullOrEmpty(this.GetParentReference().PARAM_Cert_File_Path))
            {
                addresult.Success = false;
                addresult.FailReason = "用户证书路径没有配置！";
            }
            if (addresult.Success && string.IsNullOrEmpty(this.GetParentReference().PARAM_Cert_Password))
            {
                addresult.Success = false;
                addresult.FailReason = "证书导入密码没有配置！";
            }
            if (addresult.Success && string.IsNullOrEmpty(this.GetParentReference().PARAM_User_Name))
            {
                addresult.Success = false;
                addresult.FailReason = "没有设置用户名！";
            }
            if (addresult.Success && string.IsNullOrEmpty(this.GetParentReference().PARAM_User_Password))
            {
                addresult.Success = false;
                addresult.FailReason = "登录密码没有配置！";
            }
            if (addresult.Success && string.IsNullOrEmpty(this.GetParentReference().PARAM_Project_EName))
            {
                addresult.Success = false;
                addresult.FailReason = "业务名称没有设置！";
            }
            if (addresult.Success && (string.IsNullOrEmpty(this.GetParentReference().PARAM_Msg_Type)) )
            {
                addresult.Success = false;
                addresult.FailReason = "报文类型！";
            }
            // RootPath always ends in a backslash, so the configured value is checked.
            if (addresult.Success && (string.IsNullOrEmpty(this.param_RootPath)))
            {
                addresult.Success = false;
                addresult.FailReason = "未设置报文传输根目录！";
            }
            if (addresult.Success)
            { ;}
            else
            {
                // Only a failure produces a message; a successful check stays silent.
                OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.ERROR, "参数检查失败，{0}", addresult.FailReason));
            }
            return addresult;
        }

        /// <summary>
        /// A single log4net logger is shared by all monitors, and EnqueueProcessMessage writes
        /// every message to it at Info level whatever its MessageLevel.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(TransferMonitorItem));
    }
}
