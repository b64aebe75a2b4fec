/*
 * A timestamped progress message that formats itself into one display line. It can optionally be
 * tied to a user name, a system title and a transfer type.
 */
using System;
 
 

namespace Bridaza.Transmit.Model
{
    public class ProcessMessageItem
    {
        /// <summary>
        /// This constructor leaves MessageLevel at the enum's default value; only the other two
        /// constructors set it.
        /// </summary>
        public ProcessMessageItem(DateTime happenTime , string message, string userName)
        {
            this.HappenTime = happenTime;
            this.Message = message;
            this.UserName = userName;
        }

        /// <summary>
        /// The time is now and UserName is empty, so ToString uses the shorter format without the
        /// bracketed user.
        /// </summary>
        public ProcessMessageItem(string format, params object[] args)
            : this(DateTime.Now, string.Format(format, args), string.Empty)
        {
            MessageLevel = MessageLevelEnum.INFO;
        }

        public ProcessMessageItem(MessageLevelEnum messageLevel, string format, params object[] args)
            : this(DateTime.Now, string.Format(format, args), string.Empty)
        {
            MessageLevel = messageLevel;
        }

        public string SystemTitle
        {
            get;set;
        }
        public string TransferType
        {
            get; set; 
        }

        public MessageLevelEnum MessageLevel
        {
            get; set;
        }

        public DateTime HappenTime
        {
            get;set;
        }

        public string Message
        {
            get;set;
        }

        public String UserName
        {
            get;set;
        }

        public override string ToString()
        {
            // An unset SystemTitle or TransferType becomes empty text, leaving a head of just "|".
            var head = SystemTitle + "|" + this.TransferType;
            if (!string.IsNullOrEmpty(this.UserName))
            {
                // With a user, the head and timestamp are separated by a space, and the bracketed
                // user sits directly against the message text, for example "Sys|Upload <time>
                // [bob]text".
                return String.Format("{0} {1} [{2}]{3}",
                head,
                HappenTime.ToString("yyyy-MM-dd HH:mm:ss"),
                UserName,
                 Message);
            }
            else
            {
                // Without a user there is no space between head and timestamp, unlike the branch
                // above.
                return string.Format("{0}{1} {2}", 
                    head, 

                   HappenTime.ToString("yyyy-MM-dd HH:mm:ss"),
                   Message);
            }
        }
    }
}
