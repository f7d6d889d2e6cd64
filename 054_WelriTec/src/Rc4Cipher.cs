// Written from its callers (DocumentEncryptor: the RC4 encryption of a .doc, [MS-DOC] 2.2.6.2 and [MS-OFFCRYPTO] 2.3.6):
// the RC4 stream cipher. The key (a 16-byte MD5 digest) sets the state; each call goes on with the same key stream.
internal class Rc4Cipher
{
	private readonly byte[] state = new byte[256];
	private int i;
	private int j;

	internal Rc4Cipher()
	{
	}

	/// <summary>
	/// Starts the key stream over from <paramref name="key" /> (the RC4 key scheduling).
	/// </summary>
	internal void ahmk(byte[] key)
	{
		for (int n = 0; n < 256; n++)
		{
			state[n] = (byte)n;
		}
		int k = 0;
		for (int n = 0; n < 256; n++)
		{
			k = (k + state[n] + key[n % key.Length]) & 0xFF;
			byte swap = state[n];
			state[n] = state[k];
			state[k] = swap;
		}
		i = 0;
		j = 0;
	}

	/// <summary>
	/// Encrypts or decrypts the first <paramref name="count" /> bytes of <paramref name="data" /> in place.
	/// </summary>
	internal void ahmj(byte[] data, int count)
	{
		for (int n = 0; n < count; n++)
		{
			data[n] ^= NextByte();
		}
	}

	/// <summary>
	/// Encrypts or decrypts <paramref name="input" /> into <paramref name="output" /> (as many bytes as the input holds).
	/// </summary>
	internal void ahmj(byte[] input, byte[] output)
	{
		for (int n = 0; n < input.Length; n++)
		{
			output[n] = (byte)(input[n] ^ NextByte());
		}
	}

	private byte NextByte()
	{
		i = (i + 1) & 0xFF;
		j = (j + state[i]) & 0xFF;
		byte swap = state[i];
		state[i] = state[j];
		state[j] = swap;
		return state[(state[i] + state[j]) & 0xFF];
	}
}
