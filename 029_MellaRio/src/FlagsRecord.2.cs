internal class FlagsRecord : RecordBase
{
	internal FlagsRecord(bool firstFlag, bool thirdFlag, bool secondFlag)
	{
		this.SetCode(unchecked((short)4189));
		this.SetLength(2);
		this.Data = new byte[2];
		// The secondFlag argument sets bit value 2, even though it is passed last.
		if (firstFlag)
		{
			this.Data[0] |= 1;
		}
		if (secondFlag)
		{
			this.Data[0] |= 2;
		}
		if (thirdFlag)
		{
			this.Data[0] |= 4;
		}
	}
}
