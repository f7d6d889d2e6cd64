/*
 * Validates and prepares a zip entry for reading or extraction, and writes its header record.
 * ComputeEntryName and GetVersionLabel turn numeric codes into labels for the error messages in
 * ValidateEntry and ValidateCompressionMethod. OpenPackage moves the base stream to a point before
 * the entry data and opens the owning package when the entry uses standard encryption.
 * TryResolveOutputPath maps the entry name to a target path, rejects paths outside the base
 * directory through IsWithinDirectory, and creates directory entries. WriteHeader packs the header
 * fields into one buffer and writes it with a single call.
 */
using System;
using System.IO;

/// <summary>
/// Zip archive entry
/// </summary>
internal partial class ArchiveEntry
{
	/// <summary>
	/// Maps a fixed set of entryIndex values to fixed labels; any other value goes through
	/// string.Format with the index as its argument.
	/// </summary>
	private string ComputeEntryName()
	{
		switch (entryIndex)
		{
			case 0u:
				return "";
			case 26113u:
				return "";
			case 26114u:
				return "";
			case 26115u:
				return "";
			case 26121u:
				return "";
			case 26126u:
				return "";
			case 26127u:
				return "";
			case 26128u:
				return "";
			case 26370u:
				return "";
			case 26400u:
				return "";
			case 26401u:
				return "";
			case 26625u:
				return "";
			default:
				return string.Format("", entryIndex);
		}
	}

	/// <summary>
	/// Same pattern as ComputeEntryName, keyed on Version instead of entryIndex.
	/// </summary>
	private string GetVersionLabel()
	{
		switch (Version)
		{
			case 0:
				return "";
			case 1:
				return "";
			case 8:
				return "";
			case 9:
				return "";
			case 12:
				return "";
			case 14:
				return "";
			case 19:
				return "";
			case 98:
				return "";
			default:
				return string.Format("", Version);
		}
	}

	/// <summary>
	/// Returns quietly for the Standard and None encryption kinds and throws for every other kind;
	/// the message depends on whether entryIndex is zero.
	/// </summary>
	internal void ValidateEntry()
	{
		if (GetEncryptionKind() == LevelKind.Standard)
		{
			return;
		}
		if (GetEncryptionKind() == LevelKind.None)
		{
			return;
		}
		// GetEncryptionKind is called up to twice before this point, so it is evaluated again
		// rather than cached.
		if (entryIndex == 0)
		{
			throw new ReaderException(string.Format("Can not find file \"{0}\" in archive. (Archive item: {1})", GetFileName(), (int)GetEncryptionKind()));
		}
		throw new ReaderException(string.Format("File '{0}' is a directory. (File: {1})", GetFileName(), ComputeEntryName()));
	}

	/// <summary>
	/// Only Attributes values 0 and 8 pass; the version label is passed to the formatter as an
	/// extra argument.
	/// </summary>
	private void ValidateCompressionMethod()
	{
		if (Attributes != 0 && Attributes != 8)
		{
			throw new ReaderException(string.Format("Entry {0} is a encrypted.  (File: {1})", GetFileName(), Attributes, GetVersionLabel()));
		}
	}

	/// <summary>
	/// Does nothing unless CompressionMethod is Standard; in that case a null password throws
	/// before the stream is moved.
	/// </summary>
	private void OpenPackage(string password)
	{
		if (CompressionMethod != LevelKind.Standard)
		{
			return;
		}
		if (password == null)
		{
			throw new ReaderException("");
		}
		// Seeks 12 bytes before the data start, so ArchiveOwner.Open begins reading from that
		// position.
		GetBaseStream().Seek(GetDataStart() - 12L, SeekOrigin.Begin);
		owningPackage = ArchiveOwner.Open(password, this);
	}

	/// <summary>
	/// Returns true when the entry is a directory, either by IsDirectory or a trailing slash, and
	/// false for a file the caller still has to write.
	/// </summary>
	private bool TryResolveOutputPath(string baseDirectory, Stream target, out string outputPath)
	{
		// With no base directory, a target stream is required and no path is produced.
		if (baseDirectory == null)
		{
			if (target == null)
			{
				throw new ArgumentNullException("");
			}
			outputPath = null;
			if (IsDirectory())
			{
				return true;
			}
			return GetFileName().EndsWith("/");
		}
		// Example: "C:/dir/a.txt" becomes "C:\dir\a.txt", then "\dir\a.txt" once the drive prefix
		// is dropped, then "dir\a.txt" once the leading backslash is removed.
		string text = GetFileName().Replace("/", "\\");
		if (text.IndexOf(':') == 1)
		{
			text = text.Substring(2);
		}
		if (text.StartsWith("\\"))
		{
			text = text.Substring(1);
		}
		if (Context.GetReportSource().UsesFlatPaths())
		{
			string directoryName = baseDirectory;
			string fileName;
			if (text.IndexOf('/') != -1)
			{
				fileName = Path.GetFileName(text);
			}
			else
			{
				fileName = text;
			}
			outputPath = Path.Combine(directoryName, fileName);
		}
		else
		{
			outputPath = Path.Combine(baseDirectory, text);
		}
		outputPath = outputPath.Replace("/", "\\");
		// Checked before any directory is created, so an entry that escapes the base directory
		// creates nothing on disk.
		if (!IsWithinDirectory(baseDirectory, outputPath))
		{
			throw new ReaderException(string.Format("Entry \"{0}\" resolves outside the extraction directory.", GetFileName()));
		}
		if (!IsDirectory() && !GetFileName().EndsWith("/"))
		{
			return false;
		}
		if (!Directory.Exists(outputPath))
		{
			Directory.CreateDirectory(outputPath);
			ApplyAttributes(outputPath, false);
			return true;
		}
		// An existing directory gets its attributes applied again only under the Overwrite policy.
		if (GetExistingPolicy() == TableStyle.Overwrite)
		{
			ApplyAttributes(outputPath, false);
		}
		return true;
	}

	/// <summary>
	/// Both paths end with a separator before the prefix test, so the base itself matches but a
	/// sibling such as "out2" does not match "out". Example: base "out" under C:\work with path
	/// "out\..\x" resolves to "C:\work\x\", which fails the test. The comparison ignores case.
	/// </summary>
	private static bool IsWithinDirectory(string baseDirectory, string path)
	{
		string separator = Path.DirectorySeparatorChar.ToString();
		string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
		if (!root.EndsWith(separator))
		{
			root += separator;
		}
		string full = Path.GetFullPath(path);
		if (!full.EndsWith(separator))
		{
			full += separator;
		}
		return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Multi-byte values are written least significant byte first.
	/// </summary>
	internal void WriteHeader(Stream A_0)
	{
		byte[] array = new byte[4096];
		int num = 0;
		array[num++] = 80;
		array[num++] = 75;
		array[num++] = 1;
		array[num++] = 2;
		array[num++] = (byte)(versionMadeBy & 0xFF);
		array[num++] = (byte)((versionMadeBy & 65280) >> 8);
		short num2 = (GetVersionNeeded() != 0) ? GetVersionNeeded() : (short)20;
		// UseZip64 is resolved from the context style only when unset, and the choice is kept for
		// later calls.
		if (!UseZip64.HasValue)
		{
			UseZip64 = Context.GetStyle() == TrendType2.Always;
		}
		short num3 = UseZip64.Value ? (short)45 : num2;
		array[num++] = (byte)(num3 & 255);
		array[num++] = (byte)((num3 & 65280) >> 8);
		array[num++] = (byte)(Flags & 255);
		array[num++] = (byte)((Flags & 65280) >> 8);
		array[num++] = (byte)(Version & 255);
		array[num++] = (byte)((Version & 65280) >> 8);
		array[num++] = (byte)(uncompressedSize & 255);
		array[num++] = (byte)((uncompressedSize & 65280) >> 8);
		array[num++] = (byte)((uncompressedSize & 16711680) >> 16);
		array[num++] = (byte)((uncompressedSize & 4278190080L) >> 24);
		array[num++] = (byte)(Checksum & 255);
		array[num++] = (byte)((Checksum & 65280) >> 8);
		array[num++] = (byte)((Checksum & 16711680) >> 16);
		array[num++] = (byte)((Checksum & 4278190080L) >> 24);
		// In Zip64 mode the two four-byte fields hold 0xFF bytes instead of CompressedSize and
		// DataOffset.
		if (UseZip64.Value)
		{
			for (int num4 = 0; num4 < 8; num4++)
			{
				array[num++] = byte.MaxValue;
			}
		}
		else
		{
			array[num++] = (byte)(CompressedSize & 255L);
			array[num++] = (byte)((CompressedSize & 65280L) >> 8);
			array[num++] = (byte)((CompressedSize & 16711680L) >> 16);
			array[num++] = (byte)((CompressedSize & 4278190080L) >> 24);
			array[num++] = (byte)(DataOffset & 255L);
			array[num++] = (byte)((DataOffset & 65280L) >> 8);
			array[num++] = (byte)((DataOffset & 16711680L) >> 16);
			array[num++] = (byte)((DataOffset & 4278190080L) >> 24);
		}
		byte[] array2 = GetEncodedName();
		short num5 = (short)array2.Length;
		array[num++] = (byte)(num5 & 255);
		array[num++] = (byte)((num5 & 65280) >> 8);
		zip64Required = UseZip64.Value;
		extraFieldBytes = BuildExtraField(true);
		short num6 = (short)((extraFieldBytes != null) ? extraFieldBytes.Length : 0);
		array[num++] = (byte)(num6 & 255);
		array[num++] = (byte)((num6 & 65280) >> 8);
		// The length of fileNameBytes is clamped so the copy at the end cannot pass the end of the
		// 4096-byte buffer.
		int num7 = (fileNameBytes != null) ? fileNameBytes.Length : 0;
		if (num7 + num > array.Length)
		{
			num7 = array.Length - num;
		}
		array[num++] = (byte)(num7 & 255);
		array[num++] = (byte)((num7 & 65280) >> 8);
		bool flag = Context.GetReportSource() != null && Context.GetReportSource().GetCommentMode() != 0;
		if (flag)
		{
			array[num++] = (byte)(KeyHash & 255u);
			array[num++] = (byte)((KeyHash & 65280u) >> 8);
		}
		else
		{
			array[num++] = 0;
			array[num++] = 0;
		}
		array[num++] = (byte)(isEncrypted ? 1 : 0);
		array[num++] = 0;
		array[num++] = (byte)(encryptionSeed & 255);
		array[num++] = (byte)((encryptionSeed & 65280) >> 8);
		array[num++] = (byte)((encryptionSeed & 16711680) >> 16);
		array[num++] = (byte)((encryptionSeed & 4278190080L) >> 24);
		// Offsets larger than a 32-bit unsigned value are written as four 0xFF bytes.
		if (HeaderOffset > 4294967295L)
		{
			array[num++] = byte.MaxValue;
			array[num++] = byte.MaxValue;
			array[num++] = byte.MaxValue;
			array[num++] = byte.MaxValue;
		}
		else
		{
			array[num++] = (byte)(HeaderOffset & 255L);
			array[num++] = (byte)((HeaderOffset & 65280L) >> 8);
			array[num++] = (byte)((HeaderOffset & 16711680L) >> 16);
			array[num++] = (byte)((HeaderOffset & 4278190080L) >> 24);
		}
		Buffer.BlockCopy(array2, 0, array, num, num5);
		num += num5;
		if (extraFieldBytes != null)
		{
			Buffer.BlockCopy(extraFieldBytes, 0, array, num, num6);
			num += num6;
		}
		if (num7 != 0)
		{
			Buffer.BlockCopy(fileNameBytes, 0, array, num, num7);
			num += num7;
		}
		A_0.Write(array, 0, num);
	}
}
