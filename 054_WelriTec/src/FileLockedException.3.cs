/*
 * Declares a serializable exception for access denied because another caller holds a file open and
 * locked.
 */
using System;

    [Serializable]
    internal class FileLockedException : ApplicationException
    {
        private const string LockedMessage = "Access denied because another caller has the file open and locked.";
        private const string LockedMessageFormat = "Access denied because another caller has the file open and locked. {0}.";
        /// <summary>
        /// Passes the caller's message and inner exception unchanged to ApplicationException.
        /// </summary>
        public FileLockedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
