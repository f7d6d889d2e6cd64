/*
 * Reads characters for a parser from a stream or a caller-supplied TextReader. A character above
 * 0xFF that the encoding turns into two bytes is split into two byte-valued chars returned one
 * after the other. A single pending slot carries the second byte, or a '}' that ReadLine stopped
 * at, into the next ReadChar or PeekChar.
 */
using System;
using System.IO;
using System.Text;

namespace WelriTec
{
	internal class TextStreamReader : IDisposable
	{
		TextReader reader;
		bool leaveOpen;
		Encoding encoding;

		public Encoding Encoding
		{
			get
			{
				if(encoding == null)
				{
					// Falls back to code page 1252 when no encoding was given, which includes
					// every reader built from a TextReader.
					encoding = Encoding.GetEncoding(1252);
				}
				return encoding;
			}
		}

		public bool EndOfStream
		{
			get
			{
				return reader.Peek() == -1;
			}
		}

		private System.Nullable<int> pendingChar = default(System.Nullable<int>);

		public TextStreamReader(System.IO.Stream stream, System.Text.Encoding streamEncoding)
		{
			encoding = streamEncoding;
			// This reader is owned here, so Dispose closes it and the stream; the true argument
			// lets a byte order mark override the encoding.
			reader = new StreamReader(stream, Encoding, true);
		}

		public TextStreamReader(System.IO.TextReader textReader)
		{
			reader = textReader;
			leaveOpen = true;
		}

 		public void Dispose()
 		{
			if(reader == null)
			{
				return;
			}
			if(leaveOpen)
			{
				return;
			}
			reader.Close();
			reader.Dispose();
			reader = null;
		}

		public char ReadChar()
		{
			if(pendingChar != null)
			{
				var pending = (char)pendingChar.Value;
				pendingChar = null;
				return pending;
			}

			char current = (char)reader.Read();
			if(current > 0xFF)
			{
				var currentEncoding = Encoding;
				var chars = new char[]{current};
				var bytes = currentEncoding.GetBytes(chars);
				// Only a two-byte result is split; any other length returns the char unchanged.
				if(bytes.Length == 2)
				{
					current = (char)bytes[0];
					pendingChar = new Nullable<int>((int)bytes[1]);
				}
			}
			return current;
		}

		public char PeekChar()
		{
			if(pendingChar != null)
			{
				return (char)pendingChar.Value;
			}

			char current = (char)reader.Peek();
			if(current > 0xFF)
			{
				var currentEncoding = Encoding;
				var chars = new char[]{current};
				var bytes = currentEncoding.GetBytes(chars);
				if(bytes.Length == 2)
				{
					current = (char)bytes[0];
				}
			}
			return current;
		}

		public string ReadLine()
		{
			var line = new System.Text.StringBuilder();
			int read;
			while((read = reader.Read()) > -1)
			{
				if(read == 0x7D)
				{
					// The closing brace is not added to the line but held, so the next ReadChar
					// returns it.
					pendingChar = read;
					break;
				}
				if(read == 0x0D || read == 0x0A)
				{
					continue;
				}
				line.Append((char)read);
			}
			return line.ToString();
		}
	}
}
