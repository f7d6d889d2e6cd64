/// <summary>
/// Type 1 font cipher in which each byte is XORed with the high byte of a 16-bit state, and the
/// state then advances from the ciphertext byte: the input when decrypting, the output when
/// encrypting. The mode sets the seed, so Eexec's 55665 masks the first byte with 217, and bytes
/// must pass through one instance in stream order.
/// </summary>
internal class Type1Decryptor
{
	internal enum Mode
	{
		Eexec = 0,
		Charstring = 1
	}
	private const int Multiplier = 52845;
	private const int Increment = 22719;
	private int state;
	public Type1Decryptor(Type1Decryptor.Mode mode)
	{
		switch(mode)
		{
		case Type1Decryptor.Mode.Eexec:
			state = 55665;
			break;
		default:
			return;
		case Type1Decryptor.Mode.Charstring:
			state = 4330;
			break;
		}
	}
	public byte Decrypt(byte value)
	{
		byte b = (byte)(state >>8);
		byte result;
		result = (byte)(value ^ b);
		state = (value + state)*52845+22719&65535;
		return result;
	}
	public byte Encrypt(byte value)
	{
		byte mask = (byte)(state >>8);
		byte result = (byte)(value ^ mask);
		state = (result + state)*52845+22719&65535;
		return result;
	}
}
