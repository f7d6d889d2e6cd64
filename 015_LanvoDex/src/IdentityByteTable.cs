internal class IdentityByteTable : ByteTableBase
{
	public static byte[] IdentityBytes;

	public virtual byte[] GetIdentityBytes()
	{
		return IdentityBytes;
	}

	static IdentityByteTable()
	{
		IdentityBytes = new byte[256];
		for (int i = 0; i <= 255; i++)
		{
			IdentityBytes[i] = (byte)i;
		}
	}
}
