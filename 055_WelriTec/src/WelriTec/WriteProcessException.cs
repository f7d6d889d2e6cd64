/*
 * Internal exception type for write-process failures; each constructor passes its arguments
 * unchanged to the matching base Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace WelriTec
{
    internal class WriteProcessException : Exception
    {
        private const string DefaultMessage = "Incorrect writes process";

        internal WriteProcessException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException so its stack trace stays available.
        /// </summary>
        internal WriteProcessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        internal WriteProcessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
