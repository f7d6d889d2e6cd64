/*
 * Holds a region read from a metafile as a bounding rectangle plus a list of RectangleF parts. It
 * can read either of two binary layouts.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;


internal class RegionObject : EmfRecord
{
	internal RectangleF Bounds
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

	internal ArrayList Rectangles
	{
		get
		{
			return rectangles;
		}
	}

	public MfGdiObjectType ObjectType
	{
		get
		{
			return MfGdiObjectType.Region;
		}
	}

	public int ObjectHandle
	{
		get
		{
			return handle;
		}
		set
		{
			handle = value;
		}
	}

	internal void ReadRegion(MetafileReader reader)
	{
		// Any read failure is swallowed, and the rectangles read so far are kept.
		try
		{
			// The header fields before the scan count are read only to move the reader forward.
			reader.ReadInt16();
			reader.ReadInt16();
			reader.ReadInt32();
			reader.ReadInt16();
			int scanCount = reader.ReadInt16();
			reader.ReadInt16();
			bounds = reader.ReadRectangle();
			rectangles.Clear();
			for (int i = 0; i < scanCount; i++)
			{
				int count = reader.ReadUInt16();
				int top = reader.ReadUInt16();
				int bottom = reader.ReadUInt16();
				// Each scan holds count values, read as count/2 left/right pairs. A scan with top
				// 10, bottom 20 and the pair (5, 8) adds a rectangle at (5, 10) that is 3 wide and
				// 10 high.
				for (int j = 0; j < count / 2; j++)
				{
					int left = reader.ReadUInt16();
					int right = reader.ReadUInt16();
					rectangles.Add(new RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top)));
				}
				// Skips the trailing count that closes each scan.
				reader.ReadUInt16();
			}
		}
		catch (Exception)
		{
		}
	}

	internal void ReadRegion(BinaryReader2 reader)
	{
		reader.ReadInt32();
		reader.ReadInt32();
		// The third 32-bit field is the rectangle count. That many rectangles follow the bounds.
		int count = reader.ReadInt32();
		reader.ReadInt32();
		bounds = reader.ReadRectangle();
		rectangles.Clear();
		for (int i = 0; i < count; i++)
		{
			rectangles.Add(reader.ReadRectangle());
		}
	}

	private readonly ArrayList rectangles = new ArrayList();

	private RectangleF bounds = RectangleF.Empty;

	private int handle;
}
