using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

internal static class StreamArchive
{
	public static Stream CreateArchiveFromFiles(IEnumerable<string> filePaths, string archiveName)
	{
		List<StreamArchive.ArchiveEntry> list;
		string path;
		FileStream fileStream;
		list = new List<StreamArchive.ArchiveEntry>();
		foreach (string filePath in filePaths)
		{
			path = filePath;
			fileStream = File.OpenRead(path);
			list.Add(new StreamArchive.ArchiveEntry(Path.GetFileName(path), fileStream));
		}
		return WriteArchive(new StreamArchive.Archive(archiveName, list));
	}

	public static Stream WriteArchive(StreamArchive.Archive archive)
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(Encoding.ASCII.GetBytes(archive.GetArchiveName()), 0, archive.GetArchiveName().Length);
		memoryStream.Write(BitConverter.GetBytes(archive.GetTimestamp()), 0, 8);
		using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
		{
			gzipStream.Write(BitConverter.GetBytes(archive.GetEntries().Count), 0, 4);
			foreach (StreamArchive.ArchiveEntry entry in archive.GetEntries())
			{
				byte[] nameBytes = Encoding.UTF8.GetBytes(entry.GetEntryName());
				gzipStream.Write(BitConverter.GetBytes(nameBytes.Length), 0, 4);
				gzipStream.Write(nameBytes, 0, nameBytes.Length);
				gzipStream.Write(BitConverter.GetBytes(entry.GetEntryStream().Length), 0, 4);
				StreamArchive.CopyStream(entry.GetEntryStream(), gzipStream);
			}
		}
		memoryStream.Write(BitConverter.GetBytes(archive.GetChecksum()), 0, 8);
		return memoryStream;
	}

	public static StreamArchive.Archive ReadArchive(Stream input, string archiveName)
	{
		long timestamp = 0L;
		byte[] nameBytes = new byte[archiveName.Length];
		input.Read(nameBytes, 0, archiveName.Length);
		string storedName = Encoding.ASCII.GetString(nameBytes);
		if (archiveName == storedName)
		{
			byte[] timestampBytes = new byte[8];
			input.Read(timestampBytes, 0, 8);
			timestamp = BitConverter.ToInt64(timestampBytes, 0);
			List<StreamArchive.ArchiveEntry> list = new List<StreamArchive.ArchiveEntry>();
			using (GZipStream gzipStream = new GZipStream(input, CompressionMode.Decompress, true))
			{
				byte[] countBytes = new byte[4];
				gzipStream.Read(countBytes, 0, 4);
				int count = BitConverter.ToInt32(countBytes, 0);
				if (count < 0)
				{
					throw new ArgumentException("unknown format");
				}
				for (int i = 0; i < count; i++)
				{
					byte[] entryNameLengthBytes = new byte[4];
					gzipStream.Read(entryNameLengthBytes, 0, 4);
					int entryNameLength = BitConverter.ToInt32(entryNameLengthBytes, 0);
					if (entryNameLength < 0)
					{
						throw new ArgumentException("unknown format");
					}
					MemoryStream nameStream = new MemoryStream();
					StreamArchive.CopyExactBytes(gzipStream, nameStream, entryNameLength);
					string entryName = Encoding.UTF8.GetString(nameStream.ToArray());
					byte[] entryLengthBytes = new byte[4];
					gzipStream.Read(entryLengthBytes, 0, 4);
					int entryLength = BitConverter.ToInt32(entryLengthBytes, 0);
					if (entryLength < 0)
					{
						throw new ArgumentException("unknown format");
					}
					MemoryStream memoryStream = new MemoryStream();
					StreamArchive.CopyExactBytes(gzipStream, memoryStream, entryLength);
					memoryStream.Position = 0L;
					StreamArchive.ArchiveEntry item = new StreamArchive.ArchiveEntry(entryName, memoryStream);
					list.Add(item);
				}
			}
			byte[] checksumBytes = new byte[8];
			input.Read(checksumBytes, 0, 8);
			long checksum = BitConverter.ToInt64(checksumBytes, 0);
			StreamArchive.Archive result = new StreamArchive.Archive(archiveName, timestamp, list, checksum);
			return result;
		}
		throw new ArgumentException("unknown format");
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		byte[] buffer = new byte[32768];
		int count;
		while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			destination.Write(buffer, 0, count);
		}
	}

	public static void CopyExactBytes(Stream source, Stream destination, int count)
	{
		byte[] buffer = new byte[32768];
		while (count > 0)
		{
			int toRead = (count > buffer.Length) ? buffer.Length : count;
			int read = source.Read(buffer, 0, toRead);
			if (read > 0)
			{
				destination.Write(buffer, 0, read);
				count -= read;
			}
			else
			{
				if (count > 0)
				{
					throw new ArgumentException("input stream length less then Count");
				}
			}
		}
	}

	internal class ArchiveEntry
	{
		public ArchiveEntry(string name, Stream stream)
		{
			this.name = name;
			this.stream = stream;
		}

		public string GetEntryName()
		{
			return this.name;
		}

		public Stream GetEntryStream()
		{
			return this.stream;
		}

		private readonly string name;

		private readonly Stream stream;
	}

	internal class Archive
	{
		internal Archive(string name, ICollection<StreamArchive.ArchiveEntry> entries)
		{
			this.name = name;
			this.timestamp = DateTime.UtcNow.Ticks;
			this.entries = entries;
			this.checksum = this.ComputeChecksum();
		}

		internal Archive(string name, long timestamp, ICollection<StreamArchive.ArchiveEntry> entries, long checksum)
		{
			this.name = name;
			this.timestamp = timestamp;
			this.entries = entries;
			this.checksum = checksum;
			this.VerifyChecksum();
		}

		private long ComputeChecksum()
		{
			return 0L;
		}

		private void VerifyChecksum()
		{
			if (this.GetChecksum() != this.ComputeChecksum())
			{
				throw new ArgumentException("Data corrupted");
			}
		}

		public string GetArchiveName()
		{
			return this.name;
		}

		public StreamArchive.ArchiveEntry FindEntry(string entryName)
		{
			foreach (StreamArchive.ArchiveEntry entry in this.entries)
			{
				if (entry.GetEntryName() == entryName)
				{
					return entry;
				}
			}
			return null;
		}

		public ICollection<StreamArchive.ArchiveEntry> GetEntries()
		{
			return this.entries;
		}

		public long GetChecksum()
		{
			return this.checksum;
		}

		public long GetTimestamp()
		{
			return this.timestamp;
		}

		private readonly string name;

		private readonly ICollection<StreamArchive.ArchiveEntry> entries;

		private readonly long checksum;

		private readonly long timestamp;
	}
}
