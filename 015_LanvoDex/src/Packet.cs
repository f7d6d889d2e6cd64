/// <summary>
/// Base for records of five shorts, written in the order status, offset, mode, level, extra;
/// ReadPacket peeks the first short, rewinds two positions, then reads a GlyphTable3 when it is
/// non-negative and an ImageRecord2 otherwise.
/// </summary>
internal abstract class Packet
{
	public short status;

	public short level;

	public short offset;

	public short extra;

	public short mode;

	public bool IsZero
	{
		get
		{
			return status == 0;
		}
	}

	public virtual void WriteTo(OutputWriter writer)
	{
		writer.yjf(status);
		writer.yjf(offset);
		writer.yjf(mode);
		writer.yjf(level);
		writer.yjf(extra);
	}

	public static Packet ReadPacket(DataReader reader)
	{
		short first = reader.yjm();
		reader.yji().Position -= 2L;
		if (first >= 0)
		{
			return GlyphTable3.Read(reader);
		}
		return ImageRecord2.Read(reader);
	}

	protected Packet()
	{
	}
}
