/*
 * Serializable ApplicationException subclass with an empty-message default constructor and a
 * message-plus-inner-exception constructor.
 */
using System;
using System.Security.Permissions;

[Serializable]
internal partial class SpreadsheetException : ApplicationException {

    public SpreadsheetException () : this("") {
    }

    public SpreadsheetException (string message, Exception inner) : base(message, inner) {
    }
}
