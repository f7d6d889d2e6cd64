/*
 * Parses the common header of a JBIG2 region segment. Four integers are read in order as width,
 * height, x and y location, then one flags byte is handed to Flags.
 */
using System;

internal abstract class RegionSegment : Element4
{
	protected internal int Width;

	protected internal int Height;

	protected internal int XLocation;

	protected internal int YLocation;

	protected internal LanvoDex.General.Render.Decode.JBIG2.RegionFlags Flags = new LanvoDex.General.Render.Decode.JBIG2.RegionFlags();

	private Layout3 converter = new Layout3();

	public RegionSegment(Jbig2Decoder A_0) : base(A_0)
	{
	}

	public override void ParseRegionHeader()
	{
		// Each field gets a fresh four-element buffer that converter.ToInt32 turns into one
		// integer, so this read order decides which field each value lands in.
		short[] buffer = new short[4];
		ArrayUtil.ReadBytes(buffer);
		this.Width = this.converter.ToInt32(buffer);
		buffer = new short[4];
		ArrayUtil.ReadBytes(buffer);
		this.Height = this.converter.ToInt32(buffer);
		buffer = new short[4];
		ArrayUtil.ReadBytes(buffer);
		this.XLocation = this.converter.ToInt32(buffer);
		buffer = new short[4];
		ArrayUtil.ReadBytes(buffer);
		this.YLocation = this.converter.ToInt32(buffer);
		short flags = ArrayUtil.ReadByte();
		this.Flags.setFlags(flags);
	}
}
