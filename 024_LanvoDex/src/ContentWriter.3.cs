/*
 * Writes objects to a stream while recording, per object index, the stream position where each one
 * began, then emits a table of those positions. RegisterObject goes before an object's body and
 * WriteEndMarker after it; the table holds only positions registered before
 * WriteCrossReferenceTable runs.
 */
using System.IO;

internal class ContentWriter : PdfNumberFormat
{
	internal CompressionOptions2.ObjectCallback objectCallback;

	private AttributeList objectOffsets;

	public int GetObjectCount()
	{
		return objectOffsets.altq();
	}

	public ContentWriter(Stream stream)
		: base(stream)
	{
		objectOffsets = new AttributeList();
		// Index 0 is seeded with offset 0 so real objects occupy index 1 onward, which is where
		// the table loop starts.
		objectOffsets.altu(0, 0);
	}

	public void RegisterObject(ResourceObject resource)
	{
		int num = 10;
		objectOffsets.altu(resource.Index(), (int)adli().Position);
		int index = resource.Index();
		this.adlk(index.ToString());
		adlo("" + num);
	}

	public void WriteEndMarker()
	{
		int num = 2;
		this.adlk("" + num);
	}

	public int WriteCrossReferenceTable()
	{
		int num = 16;
		// Position is read before anything is written, so the returned value is where the table
		// itself begins.
		int result = (int)adli().Position;
		adlo("" + num);
		this.adlk("" + num);
		int count = objectOffsets.altq();
		adlo(count.ToString());
		adlo("" + num);
		for (int i = 1; i < objectOffsets.altq(); i++)
		{
			this.adlp("" + num, objectOffsets.altx(i));
		}
		return result;
	}
}
