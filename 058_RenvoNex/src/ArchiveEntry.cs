/// <summary>
/// Wraps a NativeFileInfo record and derives everything from it: its Owner marks a file (Stream) or
/// a directory (Storage), and it supplies the name and byte size. Subclasses may replace the record
/// through SetInfo or override IsExcluded.
/// </summary>
internal abstract class ArchiveEntry : EntryBase {
	private NativeFileInfo info;

	internal ArchiveEntry(NativeFileInfo info) {
		this.info = info;
	}

	internal ArchiveEntry() {
	}

	public virtual bool IsFileEntry() {
		return this.info.Owner == PriorityLevel2.Stream;
	}

	public virtual bool IsDirectoryEntry() {
		return this.info.Owner == PriorityLevel2.Storage;
	}

	public virtual string Name() {
		return this.info.FileName;
	}

	protected NativeFileInfo GetInfo() {
		return this.info;
	}

	protected void SetInfo(NativeFileInfo info) {
		this.info = info;
	}

	protected internal virtual bool IsExcluded() {
		return false;
	}

	public virtual long ContentLength() {
		return this.info.Size;
	}
}
