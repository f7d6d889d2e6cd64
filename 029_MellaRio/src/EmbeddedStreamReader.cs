using System.IO;

internal class EmbeddedStreamReader
{
	internal MemoryStream CopyBuffer;
	internal RecordTable6 Document;

	// The archive read from the stream, under the names the package loader and writer give it.
	internal RecordTable6 lgx
	{
		get { return Document; }
	}

	internal RecordTable6 Records
	{
		get { return Document; }
	}

	// The same archive and the release/reset calls under the names of the callers that reach this reader through
	// Workbook3's ActiveSheet (ContentIndex.gix).
	internal RecordTable6 lee
	{
		get { return Document; }
	}

	internal void lef()
	{
		Release();
	}

	internal void leg()
	{
		Reset();
	}

	internal void LoadFromStream(Stream stream)
	{
		long length = stream.Length;
		if (length <= 0x7fffffffL)
		{
			int count = (int) length;
			this.CopyBuffer = new MemoryStream(count);
			byte[] buffer = new byte[0x400];
			while (true)
			{
				count = stream.Read(buffer, 0, buffer.Length);
				if (count <= 0)
				{
					this.CopyBuffer.Position = 0L;
					this.Document = RecordTable6.fdk(this.CopyBuffer);
					return;
				}
				this.CopyBuffer.Write(buffer, 0, count);
			}
		}
		throw new CriteriaException(StatusCode.aiat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x11));
	}

	internal void Release()
	{
		this.CopyBuffer = null;
	}

	internal void Reset()
	{
	}
}
