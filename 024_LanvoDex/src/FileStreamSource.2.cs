/*
 * Supplies a stream for a file path given at construction: each OpenStream call opens that file
 * read-only, and Clone copies only the path.
 */
using System.IO;

internal partial class FileStreamSource : StreamSourceBase {
	private FileStreamSource(
		) {
	}

	public FileStreamSource(
		string path) {
		filePath = path;
	}

	public string FilePath() {
		return filePath;
	}

	public void SetFilePath(string path) {
		filePath = path;
	}

	public override Stream OpenStream() {
		return File.OpenRead(
			filePath);
	}

	public override object Clone() {
		return new FileStreamSource(
			filePath);
	}
}
