/*
 * Defines a serializable exception for a file another caller holds open and locked, built from a
 * message and an inner exception.
 */
using WelriTec;
using System;
using System.Runtime.Remoting;

namespace TordeVio
{
    [Serializable]
    internal class FileLockedException : ApplicationException
    {
        private const string LockedMessage = "Access denied because another caller has " +
            "the file open and locked.";

        /// <summary>
        /// Same text as LockedMessage, with one format slot for extra detail before the final
        /// period.
        /// </summary>
        private const string LockedMessageFormat = "Access denied because another caller has " +
            "the file open and locked. {0}.";

        public FileLockedException(string A_0, Exception A_1) : base(A_0, A_1)
        {
        }
    }
}
