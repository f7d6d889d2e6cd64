/// <summary>
/// Reads a header from the start of input, decodes its body according to the Reserved flags, and
/// writes the body to output.
/// </summary>
internal class XorStreamTransformer
{
	public void Transform(System.IO.Stream input, System.IO.Stream output)
	{
		input.Position = 0L;
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(input);
		System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(output);
		ContainerHeader header = new ContainerHeader();
		header.Read(binaryReader);
		// Bit 0x10000000 XORs each body byte with 0x50 before any bit 4 step.
		if ((0x10000000u & header.Reserved) == 0x10000000u)
		{
			for (int i = 0; i < header.Body.Length; i++)
			{
				header.Body[i] = (byte)(header.Body[i] ^ 0x50);
			}
		}
		if ((4u & header.Reserved) == 4u)
		{
			header.Body = BufferUtil.yjb(header.Body);
		}
		binaryWriter.Write(header.Body);
		output.Flush();
	}
}
