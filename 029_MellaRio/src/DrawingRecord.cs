internal class DrawingRecord : PacketBase
{
	public DrawingRecord()
	{
		Tag(47);
	}

	internal void WriteImage(RecordCipher image)
	{
		base.Size(54);
		data = new byte[54];
		data[0] = 1;
		data[2] = 1;
		data[4] = 1;
		// Each array is copied as 16 bytes, so each must hold at least 16 bytes or Array.Copy
		// throws.
		System.Array.Copy(image.Salt, 0, data, 6, 16);
		System.Array.Copy(image.verifier, 0, data, 22, 16);
		System.Array.Copy(image.verifierHash, 0, data, 38, 16);
	}

	internal void WriteCodes(string value)
	{
		base.Size(6);
		data = new byte[Size()];
		// Bytes 0 and 1 stay zero; the first two bytes of the check hash's encoding go at 2 and
		// those of the XOR hash at 4.
		System.Array.Copy(System.BitConverter.GetBytes(XorObfuscator.ComputeCheckHash(value)), 0, data, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes(XorObfuscator.ComputeXorHash(value)), 0, data, 4, 2);
	}

	internal void WriteObject(PasswordCipher state)
	{
		base.Size((short)(18 + state.Salt.Length * 2 + state.Digest.Length));
		// headerLength covers 36 fixed bytes, the UTF-16 label and two zero bytes after it; the
		// value written at offset 10 is that total minus 4.
		int headerLength = 36 + state.Label.Length * 2 + 2;
		base.Size((short)(Size() + headerLength));
		data = new byte[Size()];
		data[0] = 1;
		data[2] = 2;
		data[4] = 2;
		data[6] = 4;
		int offset = 10;
		System.Array.Copy(System.BitConverter.GetBytes((headerLength - 4)), 0, data, offset, 4);
		offset += 4;
		data[offset] = 4;
		offset += 8;
		System.Array.Copy(System.BitConverter.GetBytes(26625), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(32772), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(state.KeyLength), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(state.AlgorithmId), 0, data, offset, 4);
		offset += 12;
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(state.Label);
		System.Array.Copy(bytes, 0, data, offset, bytes.Length);
		// Skipping 2 extra bytes leaves a zero UTF-16 terminator after the label, because a new
		// array starts zeroed.
		offset += bytes.Length + 2;
		System.Array.Copy(System.BitConverter.GetBytes(state.Salt.Length), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(state.Salt, 0, data, offset, state.Salt.Length);
		offset += state.Salt.Length;
		System.Array.Copy(state.Verifier, 0, data, offset, state.Salt.Length);
		offset += state.Salt.Length;
		System.Array.Copy(System.BitConverter.GetBytes(state.Digest.Length), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(state.Digest, 0, data, offset, state.Digest.Length);
	}
}
