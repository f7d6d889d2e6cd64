using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using Long = System.Int64;
using Int = System.Int32;
using Byte = System.Byte;
using String = System.String;
using Boolean = System.Boolean;
using Exception = System.Exception;
using System.Collections;

internal static class ArchiveSerializer
{
	/// <summary>
	/// Every listed file is opened for reading here and each stream stays open inside its entry;
	/// nothing in this method disposes them.
	/// </summary>
	public static Stream CreateArchiveStream(IEnumerable<string> fileList, String dataFormat)
	{
		var storageEntities = new List<ArchiveSerializer.FileEntry>();

		foreach (String fileName in fileList)
		{
			var storageFile = new ArchiveSerializer.FileEntry(Path.GetFileName(fileName), File.OpenRead(fileName));
			storageEntities.Add(storageFile);
		}
		return WriteArchive(new ArchiveSerializer.Archive(dataFormat, storageEntities));
	}

	/// <summary>
	/// Layout: ASCII name bytes, 8-byte timestamp, gzip block (4-byte count, then per file a 4-byte
	/// name length, name bytes, 4-byte content length, content), then an 8-byte checksum outside
	/// the gzip block.
	/// </summary>
	public static Stream WriteArchive(ArchiveSerializer.Archive toConvert)
	{
		var ms = new MemoryStream();
		// No length prefix is written for the name, so a reader must already know how many bytes
		// it spans.
		ms.Write(System.Text.Encoding.ASCII.GetBytes(toConvert.ArchiveName), 0, toConvert.ArchiveName.Length);
		ms.Write(BitConverter.GetBytes(toConvert.Timestamp), 0, 8);

		// leaveOpen is true so the memory stream survives disposal of the gzip stream, and
		// disposal must come first so the compressed tail is flushed before the checksum is
		// appended.
		using (var streamWriter = new GZipStream(ms, CompressionMode.Compress, true))
		{
			var count = toConvert.Files.Count;
			streamWriter.Write(BitConverter.GetBytes(count), 0, 4);
			foreach (var item in toConvert.Files)
			{
				// The prefix is the character count, and the byte count written is also the
				// character count; for a name with non-ASCII characters the UTF-8 bytes are
				// longer, so part of the name is dropped.
				streamWriter.Write(BitConverter.GetBytes(item.FileName.Length), 0, 4);
				streamWriter.Write(System.Text.Encoding.UTF8.GetBytes(item.FileName), 0, item.FileName.Length);	// the UTF-8 file names	are to be stored here
				// Content.Length requires a seekable stream, and the content is copied from its
				// current position, so a stream already read from writes fewer bytes than the
				// prefix says.
				streamWriter.Write(BitConverter.GetBytes(item.Content.Length), 0, 4);
				CopyStream(item.Content, streamWriter);
			}
		}

		ms.Write(BitConverter.GetBytes(toConvert.Checksum), 0, 8);
		// The returned stream is positioned at its end; callers must seek to 0 before reading.
		return ms;
	}


	public static void CopyStream(Stream input, Stream output)
	{
		var buffer = new byte[32768];
		while (true)
		{
			int read;
			if ((read = input.Read(buffer, 0, buffer.Length)) <= 0)
				return;
			output.Write(buffer, 0, read);
		}
	}

	/// <summary>
	/// Copies exactly count bytes and throws if the input ends first; a count of zero or less
	/// copies nothing.
	/// </summary>
	public static void CopyStreamBounded(Stream input, Stream output, Int count)
	{
		var buffer = new byte[32768];
		while (true)
		{
			int read;
			if (count > buffer.Length)
			{
				if ((read = input.Read(buffer, 0, buffer.Length)) <= 0)
					throw new ArgumentException("input stream length less then Count");
				output.Write(buffer, 0, read);
				count -= read;
			}
			else
			{
				var count2 = count;
				if (count2 <= 0)
				{
					break;
				}
				// Reads at most the remaining count, so no byte past the requested range is
				// consumed from the input.
				if ((read = input.Read(buffer, 0, count2)) <= 0)
					throw new ArgumentException("input stream length less then Count");
				output.Write(buffer, 0, read);
				count -= read;
			}
		}
	}

	internal class FileEntry
	{
		private readonly String fileName;
		private readonly Stream file;
		
		public FileEntry(String fileName, Stream file){ this.fileName = fileName; this.file = file; }

		public string FileName
		{
			get { return fileName; }
		}

		public Stream Content
		{
			get { return file; }
		}
	}


	/// <summary>
	/// The class declares no indexer, so this attribute names a member that does not exist.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal class Archive
	{
		private readonly string dataFormat;
		private readonly ICollection<ArchiveSerializer.FileEntry> storageEntities;

		private readonly Long entityPackConfig;
		private readonly Long entityPackId;


		internal Archive(String dataFormat,  ICollection<ArchiveSerializer.FileEntry> storageEntities)
		{
			this.dataFormat = dataFormat;
			// UTC ticks are taken once at construction and written as the archive timestamp.
			this.entityPackId = DateTime.UtcNow.Ticks;
			this.storageEntities = storageEntities;
			this.entityPackConfig = ComputeChecksum();
		}

		internal Archive(string dataFormat, Long entityPackId, ICollection<ArchiveSerializer.FileEntry> storageEntities, Long entityPackConfig)
		{
			this.dataFormat = dataFormat;
			this.entityPackId = entityPackId;
			this.storageEntities = storageEntities;
			this.entityPackConfig = entityPackConfig;
			// Rejects any stored checksum that differs from the computed one; ComputeChecksum
			// always returns 0, so only 0 passes.
			VerifyChecksum();
		}

		private Long ComputeChecksum()
		{
			return 0L;
		}

		private void VerifyChecksum()
		{
			if (this.entityPackConfig != ComputeChecksum())
			{
				throw new ArgumentException("Data corrupted");
			}
		}

		public string ArchiveName
		{
			get { return this.dataFormat; }
		}

		public ArchiveSerializer.FileEntry FindFile(string fileName)
		{
			foreach (ArchiveSerializer.FileEntry current in this.storageEntities)
			{
				if (current.FileName == fileName)
				{
					return current;
				}
			}
			return null;
		}

		public ICollection<ArchiveSerializer.FileEntry> Files
		{
			get { return this.storageEntities; }
		}

		public Long Checksum
		{
			get { return this.entityPackConfig; }
		}

		public Long Timestamp
		{
			get { return this.entityPackId; }
		}
	}
}
