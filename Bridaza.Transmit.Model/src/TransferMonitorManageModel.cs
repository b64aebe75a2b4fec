/*
 * Keeps the application-wide registry of SystemTransferMonitorItem objects keyed by system name
 * and is reached through GetSingletonInstance. AddSystem creates each item with a new SystemId and
 * subscribes to its messages, which item_MessageProducted re-raises with the manager as sender, so
 * listeners on the manager see messages from every system. The class also stores the IC card
 * password set through ReInputICPassword and reports whether any system is running.
 */
using System;
using System.Collections.Generic;

namespace Bridaza.Transmit.Model
{
    /// <summary>
    /// 监控项目管理类
    /// 这是一个单例模式
    /// </summary>
    public class TransferMonitorManageModel:MessageProductedBase
    {
        private static TransferMonitorManageModel _self;

        private Dictionary<string, SystemTransferMonitorItem> _currentSystemMonitors = new Dictionary<string, SystemTransferMonitorItem>();

        /// <summary>
        /// Lists the names in insertion order and is kept in step with the dictionary by AddSystem
        /// and RemoveSystem; CurrentSystemNameList exposes this list.
        /// </summary>
        private List<string> _currentSystemNames = new List<string>();

        public bool ExistSystem(string systemName)
        {
            return _currentSystemMonitors.ContainsKey(systemName);
        }

        public void AddSystem(string systemName,string systemTitle)
        {
            // A duplicate name is rejected with an exception instead of replacing the existing
            // item.
            if (_currentSystemNames.Contains(systemName) || _currentSystemMonitors.ContainsKey(systemName))
            {
                throw new Exception(string.Format("重复添加[{0}]系统!",systemName));  
            }

            SystemTransferMonitorItem item = new SystemTransferMonitorItem();
            item.MessageProducted += new EventHandler<MessageProductedEventArgs>(item_MessageProducted);

            // The "N" format gives 32 hex digits without hyphens, and TransferMonitorItem builds
            // its per-system folder paths from the parent's SystemId.
            item.SystemId = Guid.NewGuid().ToString("N");
            item.SystemName = systemName;
            item.SystemTitle = systemTitle;

            _currentSystemNames.Add(systemName);
            _currentSystemMonitors.Add(systemName, item);

            string createSuccessString = string.Format("{0} SystemMonitor创建成功！", item.SystemTitle);

            OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.INFO, createSuccessString));
        }

        public void RemoveSystem(string systemName)
        { 
            // Unknown names are ignored.
            if(ExistSystem(systemName))
            {
                _currentSystemNames.Remove(systemName);
                _currentSystemMonitors.Remove(systemName);
            }
        }

        void item_MessageProducted(object sender, MessageProductedEventArgs e)
        {
            OnMessageProducted(this, e);               
        }


        public List<string> CurrentSystemNameList
        {
            get
            {
                // Returns the live list, not a copy, so callers see later additions and removals.
                return _currentSystemNames;
            }
        }

        public SystemTransferMonitorItem GetTranserMonitor(string systemName)
        {
            if (!ExistSystem(systemName))
            {
                // Returns null for unknown names; IsRunning avoids that case by iterating only
                // names taken from CurrentSystemNameList.
                return null;
            }
            else
                return _currentSystemMonitors[systemName];
        }

        private string _icCardPassword = "";
        /// <summary>
        /// 因为证书加密的原因，IC卡密码只需要输入一次就行了
        /// </summary>
        /// <param name="newPassword"></param>
        public void ReInputICPassword(string newPassword)
        {
            // Only an 8-character value is kept; anything else, including null or an empty string,
            // clears the stored password.
            if (!string.IsNullOrEmpty(newPassword) && newPassword.Length == 8)
            {
                this._icCardPassword = newPassword;
            }
            else 
            {
                _icCardPassword = "";            
            }
        }
        /// <summary>
        /// 只读访问，不能再进行赋值了
        /// 由ReInputICPassword进行赋值
        /// 防止一些外部对该属性的随便修改
        /// </summary>
        public string ICCardPassword
        {
            get
            {
                return _icCardPassword;
            }
        }

        /// <summary>
        /// 是否正在运行中
        /// </summary>
        public bool IsRunning
        {
            get 
            {
                bool res = false ;
                foreach(string systemname in this.CurrentSystemNameList)
                {
                    // The result is true if any system reports running, and once res is true the
                    // || short-circuits, so later systems are not queried.
                    res=res||this.GetTranserMonitor(systemname).IsRunning;                
                }
                return res;
            }
        }


        private TransferMonitorManageModel()
        {
            
        }
        public static TransferMonitorManageModel GetSingletonInstance()
        {
            // The instance is created lazily on the first call, and later calls return the same
            // instance.
            if (_self == null)
            {
                ///实例化一个新的对象
                ///创建系统监控类
                _self = new TransferMonitorManageModel();
            }
            return _self;
        }

        public static int RunningParametersVersion = -9999;
    }
}
