/*
 * An immutable log record of level, text and time; each field is readonly and set only in the
 * constructor.
 */
using System;

namespace Bridaza.Transmit.Model
{
    public class LogMessageEntity
    {
        public readonly MessageLevelEnum Level;

        public readonly string Content;

        public readonly DateTime HappenTime;

        public LogMessageEntity(MessageLevelEnum level, string content, DateTime datetime)
        {
            this.Level = level;
            this.Content = content;
            this.HappenTime = datetime;
        }

        public LogMessageEntity Copy()
        {
            // Because the fields never change, the copy always stays equal to the original.
            return new LogMessageEntity(this.Level, this.Content, this.HappenTime);
        }
    }
}
