/*
 * Writes the messages of a PST storage out as mbox data, either through one caller-supplied writer
 * or as one file per folder in a directory tree. Both entry points begin at the folder that okm()
 * returns and recurse depth-first, so each folder's own messages are written before its
 * subfolders. Each message is loaded, checked by the optional filter, converted by a converter
 * chosen from its message class, and passed to the writer. In directory mode, a folder's children
 * go into a directory named after the parent file plus ".sbd".
 */
using RenvoNex.Outlook;
using System;
using System.IO;

internal static class OutlookExporter {
	public static void ExportStorage(PstFile personalStorage, string storagePath, MessageFilter2 filter) {
		if (personalStorage == null) {
			throw new ArgumentNullException("personalStorage");
		}
		if (storagePath == null) {
			throw new ArgumentNullException("storagePath");
		}
		// The starting folder becomes a file inside storagePath, which is created if it does not
		// exist.
		OutlookExporter.ExportFolderToDirectory(personalStorage, personalStorage.okm(), storagePath, filter);
	}

	public static void ExportMailbox(PstFile personalStorage, MboxWriter mboxWriter, MessageFilter2 filter) {
		if (personalStorage == null) {
			throw new ArgumentNullException("personalStorage");
		}
		if (mboxWriter == null) {
			throw new ArgumentNullException("mboxWriter");
		}
		OutlookExporter.ExportFolderTree(personalStorage, personalStorage.okm(), mboxWriter, filter);
	}

	private static void ExportFolderTree(PstFile A_0, OutlookFolder A_1, MboxWriter A_2, MessageFilter2 A_3) {
		OutlookExporter.ExportFolderMessages(A_0, A_1, A_2, A_3);
		foreach (OutlookFolder current in A_1.GetSubFolders()) {
			OutlookExporter.ExportFolderTree(A_0, current, A_2, A_3);
		}
	}

	private static void ExportFolderToDirectory(PstFile A_0, OutlookFolder A_1, string A_2, MessageFilter2 A_3) {
		if (!Directory.Exists(A_2)) {
			Directory.CreateDirectory(A_2);
		}
		// CombineWithinDirectory throws IOException for a folder name that resolves outside A_2,
		// such as one containing "..".
		string path = OutlookExporter.CombineWithinDirectory(A_2, A_1.Name);
		string subDirectory = path + ".sbd";
		// File.Create truncates any existing file. The writer is disposed before the recursion so
		// that only one folder file is open at a time.
		MboxWriter writer = new FileWriter(File.Create(path), false);
		try {
			OutlookExporter.ExportFolderMessages(A_0, A_1, writer, A_3);
		} finally {
			if (writer != null) {
				((IDisposable)writer).Dispose();
			}
		}
		foreach (OutlookFolder current in A_1.GetSubFolders()) {
			// For example, folder "Inbox" under "out" is written to out/Inbox, and its subfolders
			// go into out/Inbox.sbd, which the next call creates.
			OutlookExporter.ExportFolderToDirectory(A_0, current, subDirectory, A_3);
		}
	}

	private static string CombineWithinDirectory(string directory, string name) {
		string path = Path.Combine(directory, name);
		string basePath = Path.GetFullPath(directory);
		// The trailing separator stops "C:\out" from matching a sibling such as "C:\outer\x" in
		// the prefix test.
		if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
			basePath += Path.DirectorySeparatorChar;
		}
		string fullPath = Path.GetFullPath(path);
		// The comparison ignores case, and the length check rejects a path that is the directory
		// itself rather than a file inside it.
		if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || fullPath.Length == basePath.Length) {
			throw new IOException("The folder name \"" + name + "\" does not denote a file inside the export directory.");
		}
		return path;
	}

	private static void ExportFolderMessages(PstFile A_0, OutlookFolder A_1, MboxWriter A_2, MessageFilter2 A_3) {
		foreach (MessageProperties current in A_1.tdi()) {
			OutlookMessage message = A_0.okp(current);
			// A null filter exports every message.
			if (A_3 == null || A_3.Invoke(message)) {
				MessageWriter2 converter = CommandRegistry.hce().hce(message.GetMessageClass());
				EmailMessage email = converter.__n5feceb66ffc86f38d952786c(message);
				A_2.apf(email);
			}
		}
	}
}
