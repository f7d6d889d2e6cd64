internal sealed class NetworkHelper
{

	static System.Net.IPAddress[] cachedAddresses;

	static object syncLock;

	/// <summary>
	/// Returns true only for stack overflow, out of memory and thread abort. Null returns false.
	/// </summary>
	internal static bool IsFatalException(System.Exception error)
	{
		if (error == null)
		{
			return false;
		}
		if (error is System.StackOverflowException || error is System.OutOfMemoryException)
		{
			return true;
		}
		return error is System.Threading.ThreadAbortException;
	}

	internal static System.Net.IPAddress[] GetHostAddresses()
	{
		// Double-checked caching: this lock-free read returns the cached array once it is set. The
		// lookup below runs at most once per successful publish.
		System.Net.IPAddress[] addresses = cachedAddresses;
		if (addresses != null)
		{
			return addresses;
		}
		lock (SyncRoot)
		{
			// Reread inside the lock because another thread may have filled the cache while this
			// one waited.
			addresses = cachedAddresses;
			if (addresses != null)
			{
				return addresses;
			}
			System.Collections.Generic.List<System.Net.IPAddress> list = new System.Collections.Generic.List<System.Net.IPAddress>();
			try
			{
				System.Net.IPHostEntry entry = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());
				if (entry != null)
				{
					if (entry.HostName != null)
					{
						int dot = entry.HostName.IndexOf('.');
						if (dot != -1)
						{
							// The suffix keeps its leading dot. For example, "host.example.org"
							// gives ".example.org".
							DomainSuffix = entry.HostName.Substring(dot);
						}
					}
					System.Net.IPAddress[] hostAddresses = entry.AddressList;
					if (hostAddresses != null)
					{
						foreach (System.Net.IPAddress address in hostAddresses)
						{
							list.Add(address);
						}
					}
				}
			}
			catch (System.Exception error)
			{
				if (IsFatalException(error))
				{
					throw;
				}
				return new System.Net.IPAddress[0];
			}
			addresses = new System.Net.IPAddress[list.Count];
			int index = 0;
			foreach (System.Net.IPAddress address in list)
			{
				addresses[index] = address;
				index++;
			}
			cachedAddresses = addresses;
			return addresses;
		}
	}

	static object SyncRoot
	{
		get
		{
			if (syncLock == null)
			{
				// The lazily created lock object is published atomically, so every thread locks
				// the same instance even if several create one.
				System.Threading.Interlocked.CompareExchange(ref syncLock, new object(), null);
			}
			return syncLock;
		}
	}

	internal static string DomainSuffix;

}

internal sealed partial class RtfTextConverter
{

	private RtfTextConverter()
	{
	}

	public static string TransformUnicodeText(string arg0)
	{
		return TransformText(arg0, System.Text.Encoding.Unicode);
	}

	public static string TransformText(string arg0, System.Text.Encoding arg1)
	{
		using (System.IO.MemoryStream input = new System.IO.MemoryStream(arg1.GetBytes(arg0)))
		{
			using (System.IO.MemoryStream output = new System.IO.MemoryStream())
			{
				ReaderBuilder qpDecoding = new ReaderBuilder();
				qpDecoding.WithEncoding(arg1);
				qpDecoding.WithFallbackEncoding(arg1);
				qpDecoding.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return qpDecoding.FallbackEncoding.GetString(buffer);
			}
		}
	}

	public static string TransformDefaultText(string arg0)
	{
		return TransformTextWithEncoding(arg0, null);
	}

	public static string TransformTextWithEncoding(string arg0, System.Text.Encoding arg1)
	{
		// The input is read as ASCII bytes, so non-ASCII characters become '?' before
		// transformation.
		using (System.IO.MemoryStream input = new System.IO.MemoryStream(System.Text.Encoding.ASCII.GetBytes(arg0)))
		{
			using (System.IO.MemoryStream output = new System.IO.MemoryStream())
			{
				ParserOptions ukDecoding;
				if (arg1 != null)
				{
					ukDecoding = new ParserOptions(arg1);
				}
				else
				{
					ukDecoding = new ParserOptions();
				}
				ukDecoding.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return ukDecoding.Encoding().GetString(buffer);
			}
		}
	}

	public static string TransformUnicodeToAscii(string arg0)
	{
		using (System.IO.MemoryStream input = new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(arg0)))
		{
			using (System.IO.MemoryStream output = new System.IO.MemoryStream())
			{
				UnicodeStreamTransformer uuDecoding = new UnicodeStreamTransformer();
				uuDecoding.WithInputEncoding(System.Text.Encoding.Unicode);
				uuDecoding.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return System.Text.Encoding.ASCII.GetString(buffer);
			}
		}
	}

	public static string TransformAsciiText(string arg0)
	{
		using (System.IO.MemoryStream input = new System.IO.MemoryStream(System.Text.Encoding.ASCII.GetBytes(arg0)))
		{
			using (System.IO.MemoryStream output = new System.IO.MemoryStream())
			{
				ReaderBuilder2 uuReDecoding = new ReaderBuilder2();
				uuReDecoding.CopyStream(input, output);
				byte[] buffer = output.ToArray();
				return uuReDecoding.TextEncoding.GetString(buffer);
			}
		}
	}

	public static string TryTransformUnicode(string arg0)
	{
		try
		{
			using (System.IO.MemoryStream input = new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(arg0)))
			{
				using (System.IO.MemoryStream output = new System.IO.MemoryStream())
				{
					ExtractionOptions binDecoding = new ExtractionOptions();
					binDecoding.FallbackEncoding = System.Text.Encoding.Unicode;
					binDecoding.CopyStream(input, output);
					byte[] buffer = output.ToArray();
					// The text is written in the input encoding (no output encoding is set), so it is read
					// back with it, as TransformText does; read as ASCII it came back with a NUL after
					// every character.
					return binDecoding.FallbackEncoding.GetString(buffer);
				}
			}
		}
		catch (System.Exception)
		{
			// Any exception during conversion yields an empty string instead of propagating.
			return "";
		}
	}

	public static string TryTransformUnicodeAlt(string arg0)
	{
		try
		{
			using (System.IO.MemoryStream input = new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(arg0)))
			{
				using (System.IO.MemoryStream output = new System.IO.MemoryStream())
				{
					TextReaderBuilder qpreDecoding = new TextReaderBuilder();
					qpreDecoding.Encoding(System.Text.Encoding.Unicode);
					qpreDecoding.CopyStream(input, output);
					byte[] buffer = output.ToArray();
					return System.Text.Encoding.ASCII.GetString(buffer);
				}
			}
		}
		catch (System.Exception)
		{
			return "";
		}
	}

	public static string ToRtf(string arg0)
	{
		string header = "{\\rtf1\\ANSI\\ansicpg1251\\fromhtml1" + System.Environment.NewLine;
		string objHtmlInfo = "{\\*\\htmltag64}" + System.Environment.NewLine;
		string beginInit = "{\\*\\htmltag ";
		// Backslashes are doubled first so the backslashes added by the later replacements are not
		// escaped again. Newlines become \par, tabs become \tab, and braces are escaped so they
		// cannot open or close RTF groups.
		string source = arg0.Replace("\\", "\\\\").Replace(System.Environment.NewLine, "\\par" + System.Environment.NewLine).Replace("\t", "\\tab ").Replace("{", "\\{").Replace("}", "\\}").Replace("<img src=\"objattph://\">", "");
		source = EscapeRtfText(source);
		// The "}}}}" in the format string yields two closing braces. They close the htmltag group
		// and the rtf1 group opened above.
		return string.Format("{0}{1}{2}{3}}}}}", header, objHtmlInfo, beginInit, source);
	}

	public static bool IsImageData(byte[] data)
	{
		// Inputs shorter than 128 bytes are never treated as images. Only the first 128 bytes are
		// examined.
		if (data.Length < 128)
		{
			return false;
		}
		byte[] caretHeader = new byte[128];
		if (data.Length == 128)
		{
			caretHeader = data;
		}
		else if (data.Length > 128)
		{
			System.Buffer.BlockCopy(data, 0, caretHeader, 0, 128);
		}
		if (caretHeader[0] != 0)
		{
			return false;
		}
		// Byte 1 must be in the range 1 to 63, with byte 0 equal to zero.
		if (caretHeader[1] >= 64)
		{
			return false;
		}
		if (caretHeader[1] <= 0)
		{
			return false;
		}
		// Bytes 65-72 must spell "JPEG" then "8BIM" in ASCII. The int round trip through
		// BitConverter gives back the same four bytes, so each check is a plain four-byte compare.
		if (System.Text.Encoding.ASCII.GetString(System.BitConverter.GetBytes(System.BitConverter.ToInt32(caretHeader, 69))) != "8BIM")
		{
			return false;
		}
		if (System.Text.Encoding.ASCII.GetString(System.BitConverter.GetBytes(System.BitConverter.ToInt32(caretHeader, 65))) != "JPEG")
		{
			return false;
		}
		if (caretHeader[74] != 0)
		{
			return false;
		}
		return caretHeader[82] == 0;
	}

	internal static byte[] ToRtfEscapedBytes(byte[] rtfBody)
	{
		System.Collections.ArrayList table = new System.Collections.ArrayList();
		int[] binData = RtfCompression.FindAllOccurrences(rtfBody, "\\bin");
		// If any \bin control word occurs, the body is returned unchanged. Rewriting bytes of 128
		// or more would corrupt the raw binary data that follows \bin.
		if (binData.Length != 0)
		{
			return rtfBody;
		}
		for (int i = 0; i < rtfBody.Length; i++)
		{
			byte ch = rtfBody[i];
			if (ch < 128)
			{
				table.Add(ch);
				continue;
			}
			int tt;
			switch (ch)
			{
				// Bytes 147 and 148 map to the curly double quotes U+201C and U+201D. All other
				// high bytes are taken as the code point of the same value.
				case 147:
					tt = 8220;
					break;
				case 148:
					tt = 8221;
					break;
				default:
					char _ch = (char)ch;
					tt = char.ConvertToUtf32(_ch.ToString(), 0);
					break;
			}
			table.AddRange(System.Text.Encoding.ASCII.GetBytes(string.Format("\\u{0} ?", tt)));
		}
		byte[] retData = new byte[table.Count];
		table.CopyTo(retData);
		return retData;
	}

	internal static string EscapeRtfText(string arg0)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
		string test = arg0;
		for (int i = 0; i < test.Length; i++)
		{
			char c = test[i];
			if (c >= 128)
			{
				sb.AppendFormat("\\u{0} ?", System.Convert.ToInt32(c));
			}
			else
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

}
