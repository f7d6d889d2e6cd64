/*
 * Holds a 16-bit version number followed by a ContentBlock and passes that payload through
 * unchanged. The version is set only by reading, so a new instance writes 0.
 */
using System.IO;

internal class VersionedRecord : RecordBase
{
	private ushort version;
	private ContentBlock _content;

	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	internal ContentBlock Content
	{
		get { return _content; }
	}
	#endregion

	public VersionedRecord()
	{
		_content = new ContentBlock();
	}
	#region Methods

	protected override void ReadPayload(BinaryReader br)
	{
		version = br.ReadUInt16();
		// The content block is read in place into the instance made by the constructor, right
		// after the 2 version bytes.
		_content.Load(br);
	}

	protected override void WritePayload(BinaryWriter bw)
	{
		bw.Write(this.version);
		_content.Save(bw);
	}
	#endregion
}
