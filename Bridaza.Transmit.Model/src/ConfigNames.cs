namespace Bridaza.Transmit.Model
{
    /// <summary>
    /// 配置参数
    /// 基本参数
    /// </summary>
    public enum ConfigNames
    {
        /// <summary>
        /// 发送端发送轮询间隔下限
        /// </summary>
        INT_SEND_INTERVAL_MIN,
        /// <summary>
        /// 发送端请求轮询间隔上限
        /// </summary>
        INT_SEND_INTERVAL_MAX,

        /// <summary>
        /// 发送端请求轮询间隔
        /// </summary>
        INT_SEND_INTERVAL,
        /// <summary>
        /// 接受端轮询间隔下限
        /// </summary>
        INT_RECV_INTERVAL_MIN,
        /// <summary>
        /// 接受端轮询间隔上限
        /// </summary>
        INT_RECV_INTERVAL_MAX,

        /// <summary>
        /// 接受端轮询间隔
        /// </summary>
        INT_RECV_INTERVAL,
        /// <summary>
        /// 压缩类型
        /// </summary>
        INT_COMPRESS_TYPE_LIMIT,
        /// <summary>
        /// 客户端是否上传报错日志
        /// </summary>
        BOOL_IS_UPLOAD_ERROR_LOG,
        /// <summary>
        /// 客户端报错日志的目录
        /// </summary>
        STRING_LOG_DIRECTORY,
        /// <summary>
        /// 企业员工号
        /// </summary>
        INT_ENTERPRISES_EMPLOY_NO,

        /// <summary>
        /// 启用的报文类型列表
        /// </summary>
        LIST_MESSAGE_TYPE_INFO,
        /// <summary>
        /// 是否需要加签
        /// </summary>
        BOOL_IS_SIGN,

        /// <summary>
        /// 发送目录配置
        /// </summary>
        LIST_SEND_DIRECTORY,

        /// <summary>
        /// 接收目录统一配置标记
        /// </summary>
        BOOL_IS_UNIFY_FOR_RECV_DIRECTORY,

        /// <summary>
        /// 接收目录配置
        /// </summary>
        LIST_RECV_DIRECTORY,

        /// <summary>
        /// 报文传输应用停止指令
        /// </summary>
        STRING_STOP_CLIENT_FLAG,

        /// <summary>
        /// 客户端拉取服务器参数之间的时间间隔
        /// 分钟
        /// </summary>
        INT_PARAMETER_PULL_INTERVAL,

        /// <summary>
        /// 动态链接库自动更新的检查周期
        /// 分钟
        /// </summary>
        INT_AUTO_UPDATE_FREQ,
        /// <summary>
        /// 配置文件服务的联调地址
        /// </summary>
        STRING_CONFIGSERVER_TEST_URL,
        /// <summary>
        /// 配置文件服务的正式地址
        /// </summary>
        STRING_CONFIGSERVER_OFFICIAL_URL,
        /// <summary>
        /// 1:使用生产服务器
        /// 2:使用测试服务器
        /// </summary>
        INT_SERVER,
        /// <summary>
        /// 用户证书路径
        /// </summary>
        STRING_CERT_PATH,
        /// <summary>
        /// 证书导入密码
        /// </summary>
        STRING_CERT_PASSWORD,
        /// <summary>
        /// 用户名
        /// </summary>
        STRING_USER_NAME,
        /// <summary>
        /// 登录密码
        /// </summary>
        STRING_USER_PASSWORD,
        /// <summary>
        /// 接口目录
        /// </summary>
        STRING_ROOT_DIRECTORY,
        /// <summary>
        /// 服务端下载的业务处理周期
        /// </summary>
        INT_DOWNLOAD_CYCLE_INTERVAL,
        /// <summary>
        /// 服务端是否启用该配置
        /// </summary>
        BOOL_INTERVAL_ISVISIBLE,
        /// <summary>
        /// 本地扫描的频率
        /// </summary>
        INT_LOCAL_SCAN_FREQUENCY,
        /// <summary>
        /// 是否允许用户自定义报文目录
        /// </summary>
        BOOL_ALLOW_CUSTOM_DIRECTORY,
        /// <summary>
        /// 列表，自定义的目录
        /// </summary>
        LIST_CUSTOM_DIRECTORY,
    }
    
}
