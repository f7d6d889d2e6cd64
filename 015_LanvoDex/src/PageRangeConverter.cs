/// <summary>
/// For each range in ranges, builds a fresh writer and renderer, gives them the document and that
/// range's start and end, and collects the writer's stream bytes as one part. All parts then go to
/// a packer over a memory stream, whose bytes are returned.
/// </summary>
internal class PageRangeConverter
{
	public PageRangeConverter()
	{
	}

	public byte[] Convert(pt document, sprẕ ranges)
	{
		sprឿ parts = new sprឿ(ranges.ᜄ());
		for (int index = 0; index < ranges.ᜅ(); index++)
		{
			int start;
			int end;
			ranges.ᜀ(index, out start, out end);
			sprẺ renderer = new sprẺ();
			sprᜏ writer = new sprᜏ(renderer, new apc(), true);
			writer.ᜀ(document);
			renderer.ᜀ(writer);
			renderer.ᜁ(new bfe(ranges.ᜀ(), start, end));
			writer.ᜂ().Seek(0L, System.IO.SeekOrigin.Begin);
			writer.ᜂ().Close();
			parts.ᜀ(writer.ᜂ().ToArray());
		}
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			apa output = new apa(memoryStream);
			sprᯍ packer = new sprᯍ(output);
			packer.ᜀ(parts.ᜀ(), 0L);
			// MemoryStream.ToArray still returns the contents after Close.
			memoryStream.Close();
			return memoryStream.ToArray();
		}
	}
}
