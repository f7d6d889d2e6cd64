/// <summary>
/// Reads a fixed number of ShapeItem entries and then, in a second pass, a variable body for each
/// entry whose apfp().tiy() is true and whose apfo() is positive. The body type depends on
/// apfp().tiv(). In the stream, all entries therefore come before any body. Write keeps the same
/// layout: it writes every entry first, then the bodies.
/// </summary>
class EntryList : RecordBase
{
	private System.Collections.ArrayList items;
	private byte[] data;
	private int count;

	public System.Collections.ArrayList Items()
	{
		return items;
	}
	public byte[] Data()
	{
		return data;
	}
	public void Data(byte[] value)
	{
		data = value;
	}
	public EntryList(int recordType, int entryCount)
	{
		items = new System.Collections.ArrayList();
		// count sets how many entries Read consumes. The parameterless constructor leaves it at
		// zero, so Read then reads no entries and no bodies.
		count = entryCount;
	}
	public EntryList()
	{
		items = new System.Collections.ArrayList();
	}
	protected override void Read(System.IO.BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		for (int i = 0; i < count; i++)
		{
			ShapeItem shapeItem = new ShapeItem();
			shapeItem.__n5feceb66ffc86f38d952786c(reader);
			Items().Add(shapeItem);
		}
		
		// This pass has to start only after every entry is read, because the bodies follow the
		// whole entry table in the stream.
		System.Collections.IEnumerator enumerator = Items().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ShapeItem c = (ShapeItem)enumerator.Current;
				if (c.apfp().tiy() && c.apfo() > 0L)
				{
					ShapeRecord.Properties properties = c.apfp().tiv();
					switch (properties)
					{
						case ShapeRecord.Properties.pVertices:
							c.apfp().tiv(new VertexList());
							break;
						case ShapeRecord.Properties.pSegmentInfo:
							c.apfp().tiv(new SegmentInfo());
							break;
						case ShapeRecord.Properties.pConnectionSites:
							c.apfp().tiv(new ConnectionSiteList());
							break;
						case ShapeRecord.Properties.pGuides:
							c.apfp().tiv(new GuideSet());
							break;
						// Any other property gets a LengthRecord sized by apfo(); for example, an
						// apfo() of 12 yields LengthRecord(12).
						default:
							c.apfp().tiv(new LengthRecord((int)c.apfo()));
							break;
					}
					// Each body is read right after it is assigned, so bodies are consumed in the
					// same order as the entries.
					c.apfp().tix().__n5feceb66ffc86f38d952786c(reader);
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
	protected override void Write(System.IO.BinaryWriter writer)
	{
		foreach (ShapeItem shapeItem in Items())
		{
			shapeItem.__n06de973bb45531d52cdbd483(writer);
		}
		// Bodies are written after all entries, matching Read. An entry whose tix() is null writes
		// nothing here even when tiy() is true.
		System.Collections.IEnumerator enumerator2 = Items().GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				ShapeItem shapeItem2 = (ShapeItem)enumerator2.Current;
				if (shapeItem2.apfp().tiy() && shapeItem2.apfp().tix() != null)
				{
					shapeItem2.apfp().tix().__n06de973bb45531d52cdbd483(writer);
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator2 as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
