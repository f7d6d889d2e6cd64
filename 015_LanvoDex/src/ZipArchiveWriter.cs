/*
 * Collects named entries into a ZipArchive that starts at CompressionLevel.Level5, then writes the
 * archive to the stream given at construction when Save is called.
 */
using System.IO;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipArchiveWriter
{
	private readonly Stream output;

	private readonly ZipArchive archive;

	public ZipArchiveWriter(Stream output)
	{
		archive = new ZipArchive();
		archive.iom(CompressionLevel.Level5);
		this.output = output;
	}

	public void AddEntry(string name, Stream data)
	{
		archive.iok(name, (string)null, data);
	}

	public void SetCompressionLevel(int level)
	{
		// The integer is cast straight to CompressionLevel, with no range check here.
		archive.iom((CompressionLevel)level);
	}

	public void AddEntry(string name, byte[] data)
	{
		ZipEntry2 entry = archive.iom(name, (string)null, data);
		entry.adxg((short)0);
	}

	public void Save()
	{
		archive.iok(output);
	}
}
