using System.IO;

using LanvoDex.General.Paper.Base.Zip;

internal class ZipWriter
{
	private readonly ZipArchive archive;
	private readonly Stream output;

	public ZipWriter(Stream output)
	{
		this.archive = new ZipArchive();
		// New archives start at Level5 until SetCompressionLevel changes it.
		this.archive.phy(LanvoDex.General.Paper.Base.Zip.CompressionLevel.Level5);
		this.output = output;
	}

	public void AddEntry(string name, Stream data)
	{
		this.archive.piq(name, null, data);
	}

	public void SetCompressionLevel(int level)
	{
		// The integer is cast without a range check, so any value passes through to the archive.
		this.archive.phy((LanvoDex.General.Paper.Base.Zip.CompressionLevel)level);
	}

	public void AddBytes(string name, byte[] data)
	{
		ZipEntry entry;
		entry = this.archive.phy(name, null, data);
		entry.atnv(0);
	}

	public void Save()
	{
		this.archive.piq(this.output);
	}
}
