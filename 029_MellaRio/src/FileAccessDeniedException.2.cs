/*
 * Serializable ApplicationException subclass whose message constants report denied access to an
 * already opened file.
 */
using System;
using MellaRio.Core;

[Serializable]
internal partial class FileAccessDeniedException : ApplicationException {

    private const string DefaultMessage = "File Access denied, file has been opened.";
    private const string DefaultMessageFormat = "File Access denied, file has been opened. {0}.";

    /// <summary>
    /// Keeps the caller's message and chains the inner exception.
    /// </summary>
    public FileAccessDeniedException (string message, Exception inner) : base(message, inner) {
    }
}
