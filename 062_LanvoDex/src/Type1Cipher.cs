/// <summary>
/// Implements the Type 1 font cipher. Each byte is XORed with the key's high byte, and the key then
/// advances from the ciphertext byte, so one instance must process its stream strictly in order.
/// </summary>
internal class Type1Cipher
{
	private const int Multiplier = 52845;

	private const int Increment = 22719;

	private int key;

	public Type1Cipher(Mode mode)
	{
		switch (mode)
		{
		case Mode.Eexec:
			key = 55665;
			break;
		case Mode.Charstring:
			key = 4330;
			break;
		}
	}

	public byte Decrypt(byte value)
	{
		byte b = (byte)(key >> 8);
		byte b2 = (byte)(value ^ b);
		key = ((value + key) * 52845 + 22719 & 0xFFFF);
		return b2;
	}

	public byte Encrypt(byte value)
	{
		byte b = (byte)(key >> 8);
		byte b2 = (byte)(value ^ b);
		key = ((b2 + key) * 52845 + 22719 & 0xFFFF);
		return b2;
	}

	internal enum Mode
	{
		Eexec,
		Charstring
	}
}
