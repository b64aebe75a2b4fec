 
 

/*
 * Pairs a system id and message type with a directory path, as three plain settable strings with
 * no checks.
 */
namespace Bridaza.Transmit.Model
{
    public class MessageDirectoryInfo
    {
        public string SysId
        {
            set;get;
        }


        public string MsgType
        {
            get;
            set;
        }

        public string Directory
        {
            get;
            set;
        }
    }
}
