/*
 * Severity levels carried by MessageProductedEventArgs when messages are raised.
 */
namespace Bridaza.Transmit.Model
{
    public enum MessageLevelEnum
    {
        DEBUG, WARN, ERROR, INFO, Smart, Warn, ParsingError
    }
}
