using System.IO;

internal class OleNativeExtractor : OleObjectEmbedder
{
	public override byte[] BuildStorage(ArchiveEntry ole10Stream, DocumentItemCollection streamList,
									   StreamStorage mime2003DataProvide)
	{
		Stream fileStream = null;
		byte[] header = null;
		byte[] oleObject = null;
		foreach (ArchiveEntry stream in streamList)
		{
			if (string.Compare(stream.Name(), "\u0001Ole10Native", true) != 0) continue;
			header = new byte[8];
			fileStream = mime2003DataProvide.GetStream(stream.Name());
			fileStream.Seek(0, SeekOrigin.Begin);
			// Skips, in order, 6 bytes, two zero-terminated strings, 8 bytes, a third
			// zero-terminated string and 4 bytes. Each skip loop also stops at end of stream,
			// where ReadByte returns -1. Everything after the last field is returned as the
			// object.
			fileStream.Read(header, 0, 6);
			while (fileStream.ReadByte() > 0)
			{
			}
			while (fileStream.ReadByte() > 0)
			{
			}
			fileStream.Read(header, 0, 8);
			while (fileStream.ReadByte() > 0)
			{
			}
			fileStream.Read(header, 0, 4);
			int oleObjectLen = (int) (fileStream.Length - fileStream.Position);
			var content = new byte[oleObjectLen];
			fileStream.Read(content, 0, oleObjectLen);
			oleObject = content;
			break;
		}
		if (oleObject == null) return base.BuildStorage(ole10Stream, streamList, mime2003DataProvide);
		return oleObject;
	}

	public override DocumentFormat Options()
	{
		return DocumentFormat.S2003;
	}
}
