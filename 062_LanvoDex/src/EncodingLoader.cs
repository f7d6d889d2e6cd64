/*
 * Builds four shared encoding tables once, in the static constructor, from a text resource
 * embedded in the executing assembly, and returns them by encoding kind. For each tokenized line,
 * every table whose token value is non-zero gets an entry keyed by that converted value; a zero
 * means that table gets nothing for the line.
 */
using System;
using System.IO;
using System.Reflection;
using LanvoDex.General.Render.PdfElement;

internal class EncodingLoader : EncodingBase
{
	private const string EncodingResourceName = "EncodingTable";

	private static readonly MacRomanTable macRoman;
	private static readonly StandardTable standard;
	private static readonly WinAnsiTable winAnsi;
	private static readonly PdfDocTable pdfDoc;

	static EncodingLoader()
	{
		string resourceName = EncodingResourceName;
		macRoman = new MacRomanTable();
		standard = new StandardTable();
		winAnsi = new WinAnsiTable();
		pdfDoc = new PdfDocTable();

		// GetManifestResourceStream returns null for an unknown name; any failure here surfaces as
		// a TypeInitializationException and leaves the class unusable.
		using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				while (!reader.EndOfStream)
				{
					// Lines are consumed in pairs: the first is discarded and only the second is
					// tokenized.
					reader.ReadLine();
					string line = reader.ReadLine();
					TokenReader tokens = new TokenReader(line);
					string glyphName = tokens.ᜂ();

					if (tokens.ᜄ() != 0)
					{
						int standardCode = tokens.ᜄ();
						standard.ᜀ(EncodingBase.ᜁ(standardCode.ToString()), glyphName);
					}

					if (tokens.ᜆ() != 0)
					{
						int winAnsiCode = tokens.ᜆ();
						winAnsi.ᜀ(EncodingBase.ᜁ(winAnsiCode.ToString()), glyphName);
					}

					if (tokens.ᜇ() != 0)
					{
						int macRomanCode = tokens.ᜇ();
						macRoman.ᜀ(EncodingBase.ᜁ(macRomanCode.ToString()), glyphName);
					}

					if (tokens.ᜀ() != 0)
					{
						int pdfDocCode = tokens.ᜀ();
						pdfDoc.ᜀ(EncodingBase.ᜁ(pdfDocCode.ToString()), glyphName);
					}
				}
			}
		}
	}

	public static EncodingBase GetEncoding(EncodingType encoding)
	{
		switch (encoding)
		{
			case EncodingType.StandardEncoding:
				return standard;

			case EncodingType.WinAnsiEncoding:
				return winAnsi;

			case EncodingType.MacRomanEncoding:
				return macRoman;

			case EncodingType.PDFDocEncoding:
				return pdfDoc;

			default:
				// Unlisted encoding kinds throw instead of falling back to a default table.
				throw new NotSupportedException();
		}
	}

}
