/*
 * Bundles an operation's outcome as a success flag and a message, both set only at construction
 * and read-only afterward.
 */
namespace GalbeTra
{
    public class ReturnCode
    {
        private string msg;
        private bool success;

        public string Message {
            get { return msg; }
        }

        public bool Success {
            get { return success; }
        }

        public ReturnCode(bool Success, string Message)
        {
            msg = Message;
            success = Success;
        }
    }
}
