/*
 * An IOException for a locked file, whose constructors give a fixed message, the same message with
 * a file name appended, or a caller's message wrapping an inner exception.
 */
using System;

[Serializable]
internal class FileLockedException : System.IO.IOException {
	public FileLockedException() : base("The file open and locked.") {
	}
	public FileLockedException(string fileName) : base(string.Format("The file open and locked. {0}.", fileName)) {
	}
	public FileLockedException(string message, Exception inner)
		: base(message, inner) {
	}
}
