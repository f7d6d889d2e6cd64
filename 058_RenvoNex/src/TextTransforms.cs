using System;
using System.Collections;
using System.IO;
using System.Text;

internal sealed class TextTransforms
{
	private TextTransforms()
	{
	}

	public static string CompressUnicodeText(string text)
	{
		return CompressWithEncoding(text, Encoding.Unicode);
	}

	public static string CompressWithEncoding(string text, Encoding encoding)
	{
		using (MemoryStream input = new MemoryStream(encoding.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				StreamReaderBuilder builder = new StreamReaderBuilder();
				builder.SourceEncoding(encoding);
				builder.FallbackEncoding(encoding);
				builder.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return builder.FallbackEncoding().GetString(buffer);
			}
		}
	}

	public static string CompressDefaultText(string text)
	{
		return CompressWithCodec(text, null);
	}

	public static string CompressWithCodec(string text, Encoding encoding)
	{
		// Input is always ASCII-encoded, so non-ASCII characters become '?' before copying; the
		// encoding argument only selects which ReaderSettings constructor is used.
		using (MemoryStream input = new MemoryStream(Encoding.ASCII.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				ReaderSettings settings;
				if (encoding != null)
				{
					settings = new ReaderSettings(encoding);
				}
				else
				{
					settings = new ReaderSettings();
				}
				settings.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return settings.TextEncoding().GetString(buffer);
			}
		}
	}

	public static string ConvertUnicodeToAscii(string text)
	{
		using (MemoryStream input = new MemoryStream(Encoding.Unicode.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				ReaderBuilder builder = new ReaderBuilder();
				builder.set_Encoding(Encoding.Unicode);
				builder.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return Encoding.ASCII.GetString(buffer);
			}
		}
	}

	public static string CompressAsciiText(string text)
	{
		using (MemoryStream input = new MemoryStream(Encoding.ASCII.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				StreamReaderBuilder2 builder = new StreamReaderBuilder2();
				builder.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return builder.GetTextEncoding().GetString(buffer);
			}
		}
	}

	public static string TryCompressUtf16(string text)
	{
		// Any exception, including the one Encoding.GetBytes throws for null text, yields an empty
		// string.
		try
		{
			using (MemoryStream input = new MemoryStream(Encoding.Unicode.GetBytes(text)))
			{
				using (MemoryStream output = new MemoryStream())
				{
					TextExtractionOptions options = new TextExtractionOptions();
					options.InputEncoding(Encoding.Unicode);
					options.CopyStream(input, output);
					byte[] buffer = output.ToArray();
					return Encoding.ASCII.GetString(buffer);
				}
			}
		}
		catch (Exception)
		{
			return "";
		}
	}

	public static string TryCompressUtf16Text(string text)
	{
		try
		{
			using (MemoryStream input = new MemoryStream(Encoding.Unicode.GetBytes(text)))
			{
				using (MemoryStream output = new MemoryStream())
				{
					LzmaStreamCodec codec = new LzmaStreamCodec();
					codec.TextEncoding(Encoding.Unicode);
					codec.CopyStream(input, output);
					byte[] buffer = output.ToArray();
					return Encoding.ASCII.GetString(buffer);
				}
			}
		}
		catch (Exception)
		{
			return "";
		}
	}

	public static string ToRtfText(string text)
	{
		string text1 = "{\\rtf1\\ANSI\\ansicpg1251\\fromhtml1" + Environment.NewLine;
		string text2 = "{\\*\\htmltag64}" + Environment.NewLine;
		string text3 = "{\\*\\htmltag ";
		// Backslashes are doubled first so the backslashes added by the later \par, \tab and brace
		// replacements are not doubled again.
		text = text.Replace("\\", "\\\\").Replace(Environment.NewLine, "\\par" + Environment.NewLine).Replace("\t", "\\tab ")
			.Replace("{", "\\{")
			.Replace("}", "\\}")
			.Replace("<img src=\"objattph://\">", "");
		text = EscapeRtfText(text);
		// The format's "}}}}" produces two closing braces, ending the htmltag group and the rtf1
		// group opened above.
		return string.Format("{0}{1}{2}{3}}}}}", text1, text2, text3, text);
	}

	public static bool IsJpegFile(byte[] data)
	{
		// Arrays shorter than 128 bytes are rejected, and longer ones are judged only on their
		// first 128 bytes.
		if (data.Length < 128)
		{
			return false;
		}
		byte[] header = new byte[128];
		if (data.Length == 128)
		{
			header = data;
		}
		else
		{
			Buffer.BlockCopy(data, 0, header, 0, 128);
		}
		// Byte 0 must be zero and byte 1 in 1..63; the four-byte reads round-trip through
		// BitConverter, so they compare bytes 65-68 with "JPEG" and 69-72 with "8BIM" directly.
		if (header[0] != 0)
		{
			return false;
		}
		if (header[1] >= 64)
		{
			return false;
		}
		if (header[1] == 0)
		{
			return false;
		}
		if (Encoding.ASCII.GetString(BitConverter.GetBytes(BitConverter.ToInt32(header, 69))) != "8BIM")
		{
			return false;
		}
		if (Encoding.ASCII.GetString(BitConverter.GetBytes(BitConverter.ToInt32(header, 65))) != "JPEG")
		{
			return false;
		}
		if (header[74] != 0)
		{
			return false;
		}
		return header[82] == 0;
	}

	internal static byte[] EncodeBinaryRtf(byte[] data)
	{
		ArrayList arrayList = new ArrayList();
		int[] array = RtfCompressionHelper.FindAllAsciiIndices(data, "\\bin");
		// Data that already contains "\bin" anywhere is returned unchanged, without escaping.
		if (array.Length != 0)
		{
			return data;
		}
		for (int i = 0; i < data.Length; i++)
		{
			byte b = data[i];
			if (b < 128)
			{
				arrayList.Add(b);
				continue;
			}
			int code;
			switch (b)
			{
			case 147:
				code = 8220;
				break;
			case 148:
				code = 8221;
				break;
			default:
				code = char.ConvertToUtf32(((char)b).ToString(), 0);
				break;
			}
			arrayList.AddRange(Encoding.ASCII.GetBytes(string.Format("\\u{0} ?", code)));
		}
		byte[] result = new byte[arrayList.Count];
		arrayList.CopyTo(result);
		return result;
	}

	internal static string EscapeRtfText(string text)
	{
		StringBuilder stringBuilder = new StringBuilder(string.Empty);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c >= 128)
			{
				stringBuilder.AppendFormat("\\u{0} ?", Convert.ToInt32(c));
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}
}
