// Written from its callers (055 PictureEscherData, the .doc inline picture record (PICF + shape container
// in the Data stream) that DocumentChunkReader.CreateTextRun / DocumentReaderHost.CreateChunkStream make): the blip interface
// it implements explicitly, and the blip store entry its blip type, tag, size and reference count are read from.
using System.Drawing;

internal interface IBlipData
{
	short BlipType { get; }

	short Tag { get; }

	Image Image { get; }

	int BlipRecordSize { get; }

	int ReferenceCount { get; }
}

internal partial class PictureEscherData
{
	// The four are the FBSE's (MS-ODRAW 2.2.32), not the PICF's: btWin32, tag, size and cRef, which EmbeddedObjectHeader reads
	// as MajorVersion, Format, DataSize and DataOffset. Until the shape container is read, or when it holds no blip store entry,
	// an empty entry stands in (the picture header did before).
	private EmbeddedObjectHeader _blipEntry = new EmbeddedObjectHeader();

	private EmbeddedObjectHeader BlipEntry()
	{
		if (_container != null && _container.GetPicture() != null)
		{
			return _container.GetPicture().BseRecord();
		}
		return _blipEntry;
	}
}
