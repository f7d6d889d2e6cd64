/*
 * Pairs a value with an error message; both are set once by the constructor and are read-only
 * afterward.
 */
namespace Spire.Spreadsheet.Grid
{
    class SpreadDataErrorInfo
    {
        private object _value;
        private string _msg;
        /// <summary>
        /// Neither argument is checked, so a null value or message is stored as given.
        /// </summary>
        public SpreadDataErrorInfo(object value, string msg)
        {
            Value = value;
            ErrorMessage = msg;
        }

        public object Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        public string ErrorMessage
        {
            get { return _msg; }
            private set { _msg = value; }
        }
    }
}
