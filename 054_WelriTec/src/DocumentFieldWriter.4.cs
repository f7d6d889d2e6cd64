/*
 * Serializes font data and embedded parts as XML and stores each result as an entry in the
 * archive. Every part method points the shared writer and namespaceMap at a fresh MemoryStream,
 * writes, flushes and then hands that stream to archive.tjb, so two part writes must not overlap.
 * WriteProperties emits a font element whose children depend on which keys the FontInfo holds, and
 * hands its font loaders to WritePart. WritePart numbers them with idCounter and sequenceNumber
 * and stores their bytes in the kmy() collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using WelriTec.Documents;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// A null or empty dictionary writes nothing. Otherwise an index stream is built that names
	/// every key, each value becomes its own archive entry, and the index itself is stored last.
	/// </summary>
	private void WriteParts(Dictionary<string, byte[]> A_0)
	{
		if (A_0 != null && A_0.Count > 0)
		{
			MemoryStream val = default(MemoryStream);
			byte[] val2 = default(byte[]);
			string val3 = default(string);
			// Reassigning namespaceMap and writer here replaces whatever writer the caller was
			// using, so this must run outside any other part write.
			namespaceMap = document.DocxNameSpace.xjj()["\u0827"];
			val = new MemoryStream();
			writer = CreateXmlWriter(val);
			writer.StartElementInNamespace("\u0827", namespaceMap["\u0827"]);
			foreach (string key in A_0.Keys)
			{
				val2 = A_0[key];
				val3 = "\u0827" + key.Replace("\u0827", string.Empty) + "\u0827";
				// kni runs before the existence check, so a key whose entry is already in the
				// archive is still listed in the index.
				kni(val, key, "\u0827", val3.Replace("\u0827", string.Empty));
				// When tje finds an entry (any result other than -1), the stored bytes are kept
				// and this value is not written again.
				if (archive.tje(val3.Replace("\u0827", "\u0827")) != -1)
				{
					continue;
				}
				archive.tjb(val3, new MemoryStream(val2), false, FileAttributes.Archive);
			}
			writer.EndElement();
			writer.Flush();
			// EndElement and Flush come first so the buffered XML has reached val before the
			// archive takes the stream.
			archive.tjb("\u0827", val, false, FileAttributes.Archive);
		}
	}

	/// <summary>
	/// Writes one font element whose attribute comes from jbj(), then optional children in a fixed
	/// order, each gated by HasKey(n) for keys 1 to 6. One child is gated by jbr() instead, and
	/// embedded loaders come last.
	/// </summary>
	private void WriteProperties(FontInfo A_0)
	{
		string val = default(string);
		EmbeddedFontLoader[] val2 = default(EmbeddedFontLoader[]);
		writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
		writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], A_0.jbj());
		if (A_0.HasKey(1))
		{
			writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
			val = A_0.jbl();
			// The text from jbl() is cut at its first NUL character before it is written.
			if (val.IndexOf("\u0000") >= 0)
			{
				val = val.Substring(0, val.IndexOf("\u0000"));
			}
			val = val.Replace('\0', ';');
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], val);
			writer.EndElement();
		}
		if (A_0.HasKey(2))
		{
			writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], BytesToHexString(A_0.jbn()));
			writer.EndElement();
		}
		// This child is written only when jbr() is false and carries no attributes.
		if (!A_0.jbr())
		{
			writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
			writer.EndElement();
		}
		if (A_0.HasKey(3))
		{
			writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], FormatNumber(A_0.jbo()));
			writer.EndElement();
		}
		if (A_0.HasKey(4))
		{
			writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], ValueKindToXml(A_0.jbp()));
			writer.EndElement();
		}
		if (A_0.HasKey(5))
		{
			writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], FontPitchToXml(A_0.jbq()));
			writer.EndElement();
		}
		if (A_0.HasKey(6))
		{
			writer.StartElementInNamespace("\u0014", namespaceMap["\u0014"]);
			// jbs() must hold at least 24 bytes: six 4-byte groups, each written in reversed byte
			// order, so bytes 01 02 03 04 become "04030201".
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], BytesToHexStringRange(A_0.jbs(), 0, 4, true));
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], BytesToHexStringRange(A_0.jbs(), 4, 4, true));
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], BytesToHexStringRange(A_0.jbs(), 8, 4, true));
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], BytesToHexStringRange(A_0.jbs(), 12, 4, true));
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], BytesToHexStringRange(A_0.jbs(), 16, 4, true));
			writer.WriteEncodedAttribute("\u0014", namespaceMap["\u0014"], BytesToHexStringRange(A_0.jbs(), 20, 4, true));
			writer.EndElement();
		}
		val2 = A_0.jbk(Switch.On);
		// A null array writes no loader elements. Non-null arrays go to the loader overload of
		// WriteParts, not the dictionary one.
		if (val2 != null)
		{
			WriteParts(val2);
		}
		writer.EndElement();
	}

	private string ToInvariantString(int A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The invariant culture keeps the digits independent of the current locale.
	/// </summary>
	private string FormatNumber(int A_0)
	{
		return A_0.ToString("\u0014", CultureInfo.InvariantCulture);
	}

	private string BytesToHexString(byte[] A_0)
	{
		return BytesToHexStringRange(A_0, 0, A_0.Length, false);
	}

	/// <summary>
	/// When reverse is true, the walk starts at A_1+A_2-1 and steps down. For A_1=4 and A_2=4 it
	/// reads indexes 7, 6, 5, 4. Every index in the range must lie inside the array, or the read
	/// throws.
	/// </summary>
	private string BytesToHexStringRange(byte[] A_0, int A_1, int A_2, bool A_3)
	{
		int val = default(int);
		StringBuilder val2 = new StringBuilder(A_2 * 2);
		if (A_3)
		{
			val = -1;
			A_1 += A_2 - 1;
		}
		else
		{
			val = 1;
		}
		for (int val3 = 0; val3 < A_2; val3++)
		{
			val2.Append(ByteToHexChars(A_0[A_1]));
			A_1 += val;
		}
		return val2.ToString();
	}

	/// <summary>
	/// The high nibble comes first, so 0xAB maps to HexDigits[10] followed by HexDigits[11].
	/// HexDigits needs 16 entries.
	/// </summary>
	private char[] ByteToHexChars(byte A_0)
	{
		char[] val = new char[2];
		val[0] = HexDigits[(A_0 >> 4) & 0xF];
		val[1] = HexDigits[A_0 & 0xF];
		return val;
	}

	private string ValueKindToXml(Alignment4 A_0)
	{
		switch (A_0)
		{
		case Alignment4.String:
			return "\u0014";
		case Alignment4.Int16:
			return "\u0014";
		case Alignment4.Int32:
			return "\u0014";
		case Alignment4.Data:
			return "\u0014";
		case Alignment4.Binary:
			return "\u0014";
		// Values not listed above fall through to this default rather than throwing.
		default:
			return "\u0014";
		}
	}

	private string FontPitchToXml(FontPitch A_0)
	{
		switch (A_0)
		{
		case FontPitch.Fixed:
			return "\u0014";
		case FontPitch.Variable:
			return "\u0014";
		default:
			return "\u0014";
		}
	}

	private void WriteParts(EmbeddedFontLoader[] A_0)
	{
		EmbeddedFontLoader val = default(EmbeddedFontLoader);
		string val2 = default(string);
		EmbeddedFontLoader[] val3 = A_0;
		// Null entries are skipped and do not advance sequenceNumber, so numbering counts only
		// real loaders.
		for (int val4 = 0; val4 < val3.Length; val4++)
		{
			val = val3[val4];
			if (val != null)
			{
				val2 = "\u0014" + ToInvariantString(sequenceNumber++) + "\u0014";
				WritePart(val, val2);
			}
		}
	}

	/// <summary>
	/// Serializes the loader into a temporary stream. The bytes are stored under a new relationship
	/// id, and an element is written naming that id, the embedded flag and the string returned by
	/// lcl.
	/// </summary>
	private void WritePart(EmbeddedFontLoader A_0, string A_1)
	{
		MemoryStream val = new MemoryStream();
		try
		{
			string val2 = NextRelationshipId();
			string val3 = BinaryHelper2.lcl(A_0, val);
			// ToArray copies the bytes out, so disposing val in the finally block does not affect
			// the stored data.
			kmy().Add(val2, val.ToArray());
			// If PatternKindToXml throws, the id and bytes have already been added, and
			// hasNamedParts stays unchanged.
			writer.StartFullElement("\u0014", PatternKindToXml(A_0.GetOptions()), namespaceMap["\u0014"]);
			writer.WriteFullAttribute("\u0014", "\u0014", namespaceMap["\u0014"], val2);
			if (A_0.GetIsEmbedded())
			{
				writer.WriteFullAttribute("\u0014", "\u0014", namespaceMap["\u0014"], "\u0014");
			}
			writer.WriteFullAttribute("\u0014", "\u0014", namespaceMap["\u0014"], val3);
			writer.EndElement();
			hasNamedParts = true;
		}
		finally
		{
			if (val != null)
			{
				val.Dispose();
			}
		}
	}

	private void ResetIdCounter()
	{
		idCounter = 0;
	}

	/// <summary>
	/// The pre-increment means the first id after ResetIdCounter is formatted from 1.
	/// </summary>
	private string NextRelationshipId()
	{
		return string.Format("\u0014", ++idCounter);
	}

	private string PatternKindToXml(Access A_0)
	{
		switch (A_0)
		{
		case Access.Default:
			return "\u0014";
		case Access.Upper:
			return "\u0014";
		case Access.Lower:
			return "\u0014";
		case Access.Camel:
			return "\u0014";
		default:
			// Only the four listed Access values are accepted; any other value aborts the current
			// WritePart.
			throw new ArgumentException("\u0014");
		}
	}

	/// <summary>
	/// Writes the root element with its namespace declarations, then the background and the body
	/// inside it. An extra declaration, and a different value for the last attribute, depend on
	/// whether boe() returns 15.
	/// </summary>
	private void WriteDocumentPart()
	{
		namespaceMap = document.DocxNameSpace.xjj()["\u0014"];
		MemoryStream val = new MemoryStream(5000);
		writer = CreateXmlWriter(val);
		writer.StartFullElement("\u0014", "\u0014", namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		if (document.boe() == 15)
		{
			writer.WriteFullAttribute("\u0014", "\u0014", null, namespaceMap["\u0014"]);
		}
		string val2 = document.boe() == 15 ? "\u0014" : "\u0014";
		writer.WriteFullAttribute("\u0014", "\u0014", null, val2);
		// The background is written before the body, and that order sets their order in the XML.
		WriteBackground(document.Background);
		WriteDocumentBody();
		writer.EndElement();
		writer.Flush();
		archive.tjb("\u0014", val, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Writes a small part that holds a single kni entry under a freshly generated name, and stores
	/// it in the archive.
	/// </summary>
	private void WriteSettingsPart()
	{
		namespaceMap = document.DocxNameSpace.xjj()["\u0013"];
		MemoryStream val = new MemoryStream();
		writer = CreateXmlWriter(val);
		writer.StartElementInNamespace("\u0013", namespaceMap["\u0013"]);
		kni(val, NextGeneratedName(), "\u0013", "\u0013");
		writer.EndElement();
		writer.Flush();
		archive.tjb("\u0013", val, false, FileAttributes.Archive);
	}
}
