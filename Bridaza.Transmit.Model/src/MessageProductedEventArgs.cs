/*
 * MessageProductedBase gives derived types two events, MessageProducted and ParamsChanged, each
 * with a protected method to raise it. MessageProductedEventArgs carries a level, text and
 * creation time and can turn them into a LogMessageEntity. ParamsChangedEventArgs carries nothing.
 */
using System;

namespace Bridaza.Transmit.Model
{
    public class MessageProductedBase
    {
        public event EventHandler<MessageProductedEventArgs> MessageProducted;

        protected void OnMessageProducted(object sender, MessageProductedEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            var h = MessageProducted;
            if(null != h)
            {
                h(sender, e);
            }
        }


        public event EventHandler<ParamsChangedEventArgs> ParamsChanged;
        protected void OnParamsChanged(object sender, ParamsChangedEventArgs e)
        {
            var h = ParamsChanged;
            if (null != h)
            {
                h(sender, e);
            }
        }

    }

    public class MessageProductedEventArgs : EventArgs
    {
        public readonly MessageLevelEnum level;

        public readonly string content;


        public readonly DateTime datetime;

        public object Tag
        {
            set;
            get;
        }

        public MessageProductedEventArgs(MessageLevelEnum level, string content)
        {
            this.level = level;
            this.content = content;
            // The time is taken when the args are built, not when a handler runs.
            this.datetime = DateTime.Now;
        }

        public MessageProductedEventArgs(MessageLevelEnum level, string format, params string[] args )
        {
            this.level = level;
            // A format naming more placeholders than args supplies throws FormatException.
            this.content = String.Format(format, args );
            this.datetime = DateTime.Now;
        }

        public LogMessageEntity MessageEntity
        {
            // Each read builds a new entity, so two reads give separate but equal objects.
            get { return new LogMessageEntity(this.level, this.content, this.datetime); }
        }
    }

    public class ParamsChangedEventArgs : EventArgs
    {
        public ParamsChangedEventArgs()
        {
        }
    }
}
