/// <summary>
/// Stores a metafile region as a bounding rectangle plus a list of RectangleF entries, filled by
/// the ReadRegion overload matching the reader type; each read clears the previous rectangles
/// first.
/// </summary>
internal class GdiRegion : IGdiObjectInfo
{
	private int objectHandle;

	private readonly System.Collections.ArrayList rectangles = new System.Collections.ArrayList();

	private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

	internal System.Drawing.RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	internal System.Collections.ArrayList Rectangles
	{
		get
		{
			return rectangles;
		}
	}

	public LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType ObjectType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Region;
		}
	}

	public int ObjectHandle
	{
		get
		{
			return objectHandle;
		}
		set
		{
			objectHandle = value;
		}
	}

	internal void ReadRegion(MetafileReader2 reader)
	{
		// Any exception while reading ends parsing silently, keeping the bounds and whatever
		// rectangles were read up to that point.
		try
		{
			reader.ReadInt16();
			reader.ReadInt16();
			reader.ReadInt32();
			reader.ReadInt16();
			int scanCount = reader.ReadInt16();
			reader.ReadInt16();
			bounds = reader.ReadRectangleReversed();
			rectangles.Clear();
			for (int i = 0; i < scanCount; i++)
			{
				int pointCount = reader.ReadUInt16();
				int top = reader.ReadUInt16();
				int bottom = reader.ReadUInt16();
				// Each scan lists left/right pairs that share its top and bottom, so pointCount 4
				// with top 10, bottom 20 and x values 0, 5, 8, 12 adds (0,10,5,10) and
				// (8,10,4,10); the UInt16 after the pairs is then skipped.
				for (int j = 0; j < pointCount / 2; j++)
				{
					int left = reader.ReadUInt16();
					int right = reader.ReadUInt16();
					rectangles.Add(new System.Drawing.RectangleF(left, top, right - left, bottom - top));
				}
				reader.ReadUInt16();
			}
		}
		catch (System.Exception)
		{
		}
	}

	internal void ReadRegion(MetafileReader reader)
	{
		reader.ReadInt32();
		reader.ReadInt32();
		int count = reader.ReadInt32();
		reader.ReadInt32();
		bounds = reader.ReadRectangleFromCorners();
		rectangles.Clear();
		for (int i = 0; i < count; i++)
		{
			rectangles.Add(reader.ReadRectangleFromCorners());
		}
	}
}
