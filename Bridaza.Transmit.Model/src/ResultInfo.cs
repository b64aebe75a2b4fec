/*
 * Outcome of an operation: a success flag, an optional data object and a failure reason.
 */
namespace Bridaza.Transmit.Model
{
    public class ResultInfo
    {

        private string _failReason = string.Empty;


        public bool Success
        {
            get;
            set;
        }

        public string FailReason
        {
            get
            {
                // A successful result always reports an empty reason, even if one was stored.
                // Because a null set is stored as empty, this getter never returns null.
                return Success ? string.Empty : _failReason;
            }
            set
            {
                _failReason = (value == null ? "" : value);
            }
        }

        public object Data
        {
            get;
            set;
        }
    }
}
