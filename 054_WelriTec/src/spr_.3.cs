/// <summary>
/// Reads records from a binary stream and passes each record's start, end and properties to the
/// handler given to Bind, so Bind must run before records are read.
/// </summary>
internal class spr㒱 : spr㒭, spr㑈
{
	private int recordPosition = 0;

	private spr㑀 target;

	internal static bool enabled;

	internal spr㒱(System.IO.BinaryReader reader)
		: base(reader)
	{
	}

	internal void Bind(spr㑀 handler)
	{
		target = handler;
		spr㑒.smethod_1(method_2(), method_1(), this);
	}

	void spr㑈.ReadRecord(System.IO.BinaryReader reader, int start, int end)
	{
		spr㐰 header = new spr㐰(reader);
		long position = reader.BaseStream.Position;
		try
		{
			spr㑬 properties;
			if (header.int_0 != 0)
			{
				// The offset counts two-byte units from method_0(); an int_0 of 5 seeks 10 bytes
				// past it.
				long offset = method_0() + header.int_0 * 2;
				reader.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				properties = new spr㑬(reader, flag: true);
			}
			else
			{
				// Zero means nothing is stored, so the handler gets a default set.
				properties = new spr㑬();
			}
			target.method_5(start, end, properties);
		}
		finally
		{
			// Restores the position just after the header, even if reading fails.
			reader.BaseStream.Seek(position, System.IO.SeekOrigin.Begin);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	int spr㑈.GetPosition()
	{
		return recordPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	void spr㑈.SetPosition(int value)
	{
		recordPosition = value;
	}
}
