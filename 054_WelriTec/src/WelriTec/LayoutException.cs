/*
 * Defines a two-level exception hierarchy for layout failures: LayoutException extends
 * ApplicationException and FatalLayoutException extends it, so a handler catching LayoutException
 * also receives fatal ones.
 */
using System;
using System.Runtime.Serialization;

//it was created in order to get logical hierarchy in exceptions

namespace WelriTec
{
    //base layouting process exception
	[Serializable]
    class LayoutException : System.ApplicationException
    {
        private const string DefaultMessage = "Incorrect layouting process";
        public LayoutException(string message) : base(message) { }
        public LayoutException(string message, System.Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Serialization constructor, called by a formatter to rebuild the exception from stored
        /// data; both arguments go straight to the base class.
        /// </summary>
        public LayoutException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    //fatal exception
    class FatalLayoutException : LayoutException
    {
        private const string DefaultMessage = "Fatal error";
        public FatalLayoutException(string message) : base(message) { }
        public FatalLayoutException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
