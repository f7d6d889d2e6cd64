using System;
using System.Collections;
using System.IO;
using System.Text;

internal sealed class TextCodec
{
	/// <summary>
	/// Private so the class is only used through its static members.
	/// </summary>
	private TextCodec()
	{
	}

	public static string DecodeUnicode(string text)
	{
		return DecodeWithEncoding(text, Encoding.Unicode);
	}

	public static string DecodeWithEncoding(string text, Encoding encoding)
	{
		string result;
		using (MemoryStream input = new MemoryStream(encoding.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				MessageWriterBuilder builder = new MessageWriterBuilder();
				builder.SetInputEncoding(encoding);
				builder.SetOutputEncoding(encoding);
				builder.CopyStream(input, output);
				byte[] bytes = output.ToArray();
				// The result is read with the encoding the builder reports, not the one passed in.
				result = builder.OutputEncoding().GetString(bytes);
			}
		}
		return result;
	}

	public static string DecodeDefault(string text)
	{
		return DecodeWithCodec(text, null);
	}

	public static string DecodeWithCodec(string text, Encoding encoding)
	{
		string result;
		// Input is always ASCII, so any non-ASCII character in text becomes '?' before the copy.
		using (MemoryStream input = new MemoryStream(Encoding.ASCII.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				// A null encoding selects the writer's parameterless constructor.
				RtfMessageWriter writer = encoding != null ? new RtfMessageWriter(encoding) : new RtfMessageWriter();
				writer.CopyStream(input, output);
				byte[] bytes = output.ToArray();
				result = writer.Encoding().GetString(bytes);
			}
		}
		return result;
	}

	public static string DecodeUnicodeToAscii(string text)
	{
		string result;
		using (MemoryStream input = new MemoryStream(Encoding.Unicode.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				MessageWriterBuilder2 builder = new MessageWriterBuilder2();
				builder.TextEncoding(Encoding.Unicode);
				builder.CopyStream(input, output);
				byte[] bytes = output.ToArray();
				// UTF-16 input, but the copied bytes are read back as ASCII.
				result = Encoding.ASCII.GetString(bytes);
			}
		}
		return result;
	}

	public static string DecodeAsciiText(string text)
	{
		string result;
		using (MemoryStream input = new MemoryStream(Encoding.ASCII.GetBytes(text)))
		{
			using (MemoryStream output = new MemoryStream())
			{
				PlainTextSaveOptions options = new PlainTextSaveOptions();
				options.CopyStream(input, output);
				byte[] bytes = output.ToArray();
				result = options.GetEncoding().GetString(bytes);
			}
		}
		return result;
	}

	public static string DecodeUnicodeSafe(string text)
	{
		string result;
		try
		{
			using (MemoryStream input = new MemoryStream(Encoding.Unicode.GetBytes(text)))
			{
				using (MemoryStream output = new MemoryStream())
				{
					TextExtractionBuilder builder = new TextExtractionBuilder();
					builder.InputEncoding(Encoding.Unicode);
					builder.CopyStream(input, output);
					byte[] bytes = output.ToArray();
					result = Encoding.ASCII.GetString(bytes);
				}
			}
		}
		catch (Exception)
		{
			result = "";
		}
		return result;
	}

	public static string DecodeUnicodeFallback(string text)
	{
		string result;
		try
		{
			using (MemoryStream input = new MemoryStream(Encoding.Unicode.GetBytes(text)))
			{
				using (MemoryStream output = new MemoryStream())
				{
					MessageWriter writer = new MessageWriter();
					writer.TextEncoding = Encoding.Unicode;
					writer.CopyStream(input, output);
					byte[] bytes = output.ToArray();
					result = Encoding.ASCII.GetString(bytes);
				}
			}
		}
		catch (Exception)
		{
			result = "";
		}
		return result;
	}

	public static string ToRtfDocument(string html)
	{
		string text = "{\\rtf1\\ANSI\\ansicpg1251\\fromhtml1" + Environment.NewLine;
		string text2 = "{\\*\\htmltag64}" + Environment.NewLine;
		string text3 = "{\\*\\htmltag ";
		// Backslashes are doubled first, so the backslashes that \par, \tab and \{ add later are
		// not doubled again.
		html = html.Replace("\\", "\\\\").Replace(Environment.NewLine, "\\par" + Environment.NewLine).Replace("\t", "\\tab ")
			.Replace("{", "\\{")
			.Replace("}", "\\}")
			.Replace("<img src=\"objattph://\">", "");
		html = EscapeRtfText(html);
		// In the format string, each "}}" produces one "}", so the output ends with two braces
		// that close the htmltag group and the rtf1 group.
		return string.Format("{0}{1}{2}{3}}}}}", text, text2, text3, html);
	}

	public static bool IsJpegData(byte[] data)
	{
		if (data.Length < 128)
		{
			return false;
		}
		byte[] header;
		// Exactly 128 bytes are used as they are; longer input has only its first 128 bytes
		// copied.
		if (data.Length == 128)
		{
			header = data;
		}
		else
		{
			header = new byte[128];
			Buffer.BlockCopy(data, 0, header, 0, 128);
		}
		if (header[0] != 0)
		{
			return false;
		}
		if (header[1] >= 64)
		{
			return false;
		}
		if (header[1] <= 0)
		{
			return false;
		}
		// ToInt32 followed by GetBytes gives back the same four bytes, so this compares bytes 69
		// to 72 with the ASCII text "8BIM".
		if (Encoding.ASCII.GetString(BitConverter.GetBytes(BitConverter.ToInt32(header, 69))) != "8BIM")
		{
			return false;
		}
		// Bytes 65 to 68 must read "JPEG", just before the "8BIM" field.
		if (Encoding.ASCII.GetString(BitConverter.GetBytes(BitConverter.ToInt32(header, 65))) != "JPEG")
		{
			return false;
		}
		if (header[74] != 0)
		{
			return false;
		}
		if (header[82] != 0)
		{
			return false;
		}
		return true;
	}

	internal static byte[] EncodeRtfBinary(byte[] data)
	{
		ArrayList arrayList = new ArrayList();
		int[] offsets = RtfCompression.FindAllOffsets(data, "\\bin");
		// Data that already contains "\bin" anywhere is returned unchanged, without escaping.
		if (offsets.Length != 0)
		{
			return data;
		}
		for (int i = 0; i < data.Length; i++)
		{
			byte b = data[i];
			if (b >= 128)
			{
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
			else
			{
				arrayList.Add(b);
			}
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
			char value = text[i];
			if (value >= '\u0080')
			{
				stringBuilder.AppendFormat("\\u{0} ?", Convert.ToInt32(value));
			}
			else
			{
				stringBuilder.Append(value);
			}
		}
		return stringBuilder.ToString();
	}
}
