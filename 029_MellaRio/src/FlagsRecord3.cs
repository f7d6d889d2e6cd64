using System;

internal class FlagsRecord3 : RecordBase
{
	internal FlagsRecord3()
	{
		base.eml(4128);
		this.emh(8);
		this.emd = new byte[8];
		this.emd[0] = 1;
		this.emd[2] = 1;
		this.emd[4] = 1;
		this.emd[6] = 1;
	}

	internal void ClearFlagsByte(RecordContext context, int value)
	{
		this.emd[6] = 0;
	}

	internal void WriteStateRecord(CellProperties properties)
	{
		if (properties.rzr() == ValueKind5.Kind1)
		{
			this.emd[6] |= 2;
		}
		else if (properties.rzr() == ValueKind5.Kind2 && properties.Validation() != AlignmentKind2.Kind2)
		{
			Array.Copy(BitConverter.GetBytes((ushort)properties.Scale()), this.emd, 2);
		}
		Array.Copy(BitConverter.GetBytes((ushort)properties.Priority()), 0, this.emd, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)properties.Index()), 0, this.emd, 4, 2);
		if (properties.IsHidden())
		{
			this.emd[6] |= 4;
		}
		if (!properties.rzx())
		{
			this.emd[6] &= 254;
		}
	}
}
