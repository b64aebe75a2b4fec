/*
 * Wraps one type's log4net logger so callers can write info and error lines through a helper
 * object; each GetLog4netHelper call builds a new wrapper.
 */
using System;
using log4net;

namespace Bridaza.Transmit.Utils
{
    /// <summary>
    /// Writes log lines for one type through its log4net logger.
    /// </summary>
    public class Log4netHelper
    {
        private readonly ILog log;

        /// <summary>
        /// Private, so GetLog4netHelper is the only way to create one.
        /// </summary>
        private Log4netHelper(Type type)
        {
            this.log = LogManager.GetLogger(type);
        }

        public static Log4netHelper GetLog4netHelper(Type type)
        {
            return new Log4netHelper(type);
        }

        public void Info(string message)
        {
            log.Info(message);
        }

        public void Error(string message)
        {
            log.Error(message);
        }
    }
}
