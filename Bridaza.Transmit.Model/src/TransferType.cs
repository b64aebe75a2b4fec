namespace Bridaza.Transmit.Model
{
    /// <summary>
    /// 报文传输客户端的类型
    /// </summary>
    public enum TransferType
    {
        /// <summary>
        /// Upload is the default value of this type.
        /// </summary>
        Upload,Download
    }
}
