/*
 * Describes one message type of a system. It records how the type is shown, whether it is binary
 * or signed, the prefixes tied to signing, the file-name pattern for sending, and two enable
 * flags.
 */
using System.Collections.Generic;
 
 
using System;

namespace Bridaza.Transmit.Model
{
    public class MessageInfo
    {
        public string sysId
        {
            set;get;
        }

        public string MsgType
        {
            get;
            set;
        }

        public bool isBinary
        {
            get;
            set;
        }

        public string ShowName
        {
            get;
            set;
        }

        public bool isSign
        {
            get;
            set;
        }

        public List<string> SignPrefix
        {
            get;
            set;
        }

        public string sendFileNamePattern
        {
            get;
            set;
        }

        public bool isUsed
        {
            get;
            set;
        }

        public bool isUserEnabled
        {
            get;
            set;
        }

        public override string ToString()
        {
            // A non-empty ShowName is what appears wherever this object is turned into text. A
            // null or empty ShowName falls back to Object.ToString, which gives the type's full
            // name.
            if (!String.IsNullOrEmpty(ShowName))
            {
                return ShowName;
            }
            return base.ToString();
        }
    }
}
