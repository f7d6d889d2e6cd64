/*
 * Reads one CFF object from a CffNumberReader and forwards it: names go to the adjj() target,
 * while integers and reals both pass to adjc.amwu as doubles. When adjj() is also an IStreamCache,
 * the raw bytes consumed by the read are then copied into it, unless its
 * __nef2d127de37b942baad06145 check returns true.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class StreamDecoder : ObjectWriterBase
{
	protected override void WriteObject(CffReaderBase source)
	{
		// CreateVisitor supplies a CffNumberReader; any other source type makes this cast throw
		// InvalidCastException.
		CffNumberReader reader = (CffNumberReader)(object)source;
		IStreamCache cache = (object)adjj() as IStreamCache;
		int start = reader.ukn();
		if (cache != null)
		{
			cache.__n4e07408562bedb8b60ce05c1(false);
		}
		switch (reader.ReadObjectType())
		{
		case PSObjectTypeEnum.Name:
		{
			string name = reader.ReadName();
			if (name != null)
			{
				adjj().__n3fdba35f04dc8c462986c992(name);
			}
			else
			{
				__n2c624232cdd221771294dfbb(name);
			}
			break;
		}
		case PSObjectTypeEnum.Int:
			adjc.amwu((double)reader.ReadNumber());
			break;
		case PSObjectTypeEnum.Real:
			adjc.amwu(reader.ReadReal());
			break;
		}
		int end = reader.ukn();
		if (cache == null || cache.__nef2d127de37b942baad06145())
		{
			return;
		}
		// The reader positions taken before and after the read bound the copy; a start of 5 and an
		// end of 9 copy bytes 5 through 8.
		for (int i = start; i < end; i++)
		{
			cache.__n4e07408562bedb8b60ce05c1().WriteByte(reader.ukp().aipk(i));
		}
	}

	protected override CffReaderBase CreateVisitor(SegmentedByteBuffer buffer)
	{
		return new CffNumberReader(buffer);
	}
}
