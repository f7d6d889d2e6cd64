/*
 * Builds several XML parts of a Word package in memory and adds each one to `archive`: a font
 * table, the per-font elements inside it, the settings part, the styles part and the VBA project.
 * Each part writer points the shared `namespaceMap` at one map from `document.DocxNameSpace`,
 * creates `writer` over a fresh `MemoryStream`, calls `aexs` and `aexw` on it, and only then calls
 * `AddEntry`. `WriteProperties` and `WritePart` have no setup of their own and write through
 * whatever `writer` and `namespaceMap` are current. `partIndex`, `relationshipIndex` and
 * `hasEmbeddedFiles` carry state between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
	private void WriteEntries(Dictionary<string, byte[]> entries)
	{
		// A null or empty dictionary adds no part at all, not even an empty font table.
		if (entries == null || entries.Count <= 0)
		{
			return;
		}
		this.namespaceMap = this.document.DocxNameSpace.xij()["fontTable"];
		MemoryStream memoryStream = new MemoryStream();
		this.writer = this.CreateWriter(memoryStream);
		this.writer.aexu("fontTable", this.namespaceMap["fontTableNs"]);
		foreach (string text in entries.Keys)
		{
			byte[] array = entries[text];
			// For example, the key "media/a.png" gives s = "/word/media/a.png\..\"; an existing
			// "/word/" prefix is stripped first so it is not doubled.
			string s = "/word/" + text.Replace("/word/", string.Empty) + "\\..\\";
			this.WriteXmlElement(memoryStream, text, "/word/", s.Replace("/word/", string.Empty));
			// The stored bytes are added only when `IndexOfEntry` reports -1 for the name it is
			// given, so one name gets one entry.
			if (this.archive.IndexOfEntry(s.Replace("\\..\\", "/word/")) == -1)
			{
				this.archive.AddEntry(s, new MemoryStream(array), false, FileAttributes.Archive);
			}
		}
		this.writer.aexs();
		this.writer.aexw();
		// The main stream is added only after `aexs` and `aexw`, so the archive receives the
		// finished XML.
		this.archive.AddEntry("/word/", memoryStream, false, FileAttributes.Archive);
	}

	private void WriteProperties(FontInfo font)
	{
		// Reads `this.writer` and `this.namespaceMap`, so the caller must already have set both,
		// with a map that has a "fontNs" key.
		this.writer.aexu("font", this.namespaceMap["fontNs"]);
		this.writer.aexr("font", this.namespaceMap["fontNs"], font.jat());
		if (font.HasKey(1))
		{
			this.writer.aexu("font", this.namespaceMap["fontNs"]);
			string text = font.jav();
			// Everything from the first "font" onward is cut off, then NUL separators become
			// semicolons: "Arial\0Helvetica" gives "Arial;Helvetica".
			if (text.IndexOf("font") >= 0)
			{
				text = text.Substring(0, text.IndexOf("font"));
			}
			text = text.Replace('\0', ';');
			this.writer.aexr("font", this.namespaceMap["fontNs"], text);
			this.writer.aexs();
		}
		if (font.HasKey(2))
		{
			this.writer.aexu("font", this.namespaceMap["fontNs"]);
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToHexString(font.jax()));
			this.writer.aexs();
		}
		// This element carries no value and is written only when `jbb()` is false.
		if (!font.jbb())
		{
			this.writer.aexu("font", this.namespaceMap["fontNs"]);
			this.writer.aexs();
		}
		if (font.HasKey(3))
		{
			this.writer.aexu("font", this.namespaceMap["fontNs"]);
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToFormattedString(font.jay()));
			this.writer.aexs();
		}
		if (font.HasKey(4))
		{
			this.writer.aexu("font", this.namespaceMap["fontNs"]);
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToXmlValue(font.jaz()));
			this.writer.aexs();
		}
		if (font.HasKey(5))
		{
			this.writer.aexu("font", this.namespaceMap["fontNs"]);
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToXmlValue(font.jba()));
			this.writer.aexs();
		}
		if (font.HasKey(6))
		{
			this.writer.aexu("font", this.namespaceMap["fontNs"]);
			// Reads 24 bytes from `jbc()` as six 4-byte groups, each printed in reverse byte
			// order, so the array must be at least 24 bytes long.
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToHexString(font.jbc(), 0, 4, true));
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToHexString(font.jbc(), 4, 4, true));
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToHexString(font.jbc(), 8, 4, true));
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToHexString(font.jbc(), 12, 4, true));
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToHexString(font.jbc(), 16, 4, true));
			this.writer.aexr("font", this.namespaceMap["fontNs"], this.ToHexString(font.jbc(), 20, 4, true));
			this.writer.aexs();
		}
		DocumentPart2[] parts = font.jau(ContentKind4.Embedded);
		if (parts != null)
		{
			this.WriteParts(parts);
		}
		this.writer.aexs();
	}

	/// <summary>
	/// Passing a null format gives general formatting, for example -5 gives "-5", with no
	/// culture-specific characters.
	/// </summary>
	private string ToInvariantString(int value)
	{
		return value.ToString(null, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "X4" pads to at least four uppercase hex digits: 255 gives "00FF", while 70000 gives "11170"
	/// because the width is not capped.
	/// </summary>
	private string ToFormattedString(int value)
	{
		return value.ToString("X4", CultureInfo.InvariantCulture);
	}

	private string ToHexString(byte[] data)
	{
		return this.ToHexString(data, 0, data.Length, false);
	}

	/// <summary>
	/// When `reverse` is set, reading starts at the last byte of the range and steps back. With
	/// offset 4, count 4 and bytes 01 02 03 04 at indices 4 to 7, the output is "04030201".
	/// </summary>
	private string ToHexString(byte[] data, int offset, int count, bool reverse)
	{
		StringBuilder stringBuilder = new StringBuilder(count * 2);
		int num = 0;
		int num2;
		if (reverse)
		{
			num2 = -1;
			offset += count - 1;
		}
		else
		{
			num2 = 1;
		}
		while (num < count)
		{
			stringBuilder.Append(this.ToHexChars(data[offset]));
			offset += num2;
			num++;
		}
		return stringBuilder.ToString();
	}

	private char[] ToHexChars(byte value)
	{
		char[] array = new char[2];
		// The high nibble comes first, so 0xAB indexes `HexDigits` at 10 and then at 11.
		array[0] = DocxPackageWriter.HexDigits[(int)(value >> 4 & 15)];
		array[1] = DocxPackageWriter.HexDigits[(int)(value & 15)];
		return array;
	}

	private string ToXmlValue(AlignmentKind3 kind)
	{
		switch (kind)
		{
		case AlignmentKind3.Roman:
			return spr0441.nh.yi(16891);
		// Swiss breaks out of the switch to the shared return below, and undefined enum values go
		// to the default.
		case AlignmentKind3.Swiss:
			break;
		case AlignmentKind3.Modern:
			return spr0441.nh.yi(16942);
		case AlignmentKind3.Script:
			return spr0441.nh.yi(16980);
		case AlignmentKind3.Decorative:
			return spr0441.nh.yi(16963);
		default:
			return spr0441.nh.yi(16884);
		}
		return spr0441.nh.yi(16961);
	}

	private string ToXmlValue(FontPitch pitch)
	{
		switch (pitch)
		{
		case FontPitch.Fixed:
			return spr0441.nh.yi(17024);
		// Variable falls through to the final return; any value other than Fixed or Variable takes
		// the default string.
		case FontPitch.Variable:
			break;
		default:
			return spr0441.nh.yi(17017);
		}
		return spr0441.nh.yi(16955);
	}

	private void WriteParts(DocumentPart2[] parts)
	{
		string text = spr0441.nh.yi(14614);
		// Null entries are skipped without using an index. `partIndex` is never reset here, so
		// names stay unique across every font written.
		foreach (DocumentPart2 part in parts)
		{
			if (part != null)
			{
				int num = this.partIndex++;
				string text2 = text + this.ToInvariantString(num) + spr0441.nh.yi(14614);
				this.WritePart(part, text2);
			}
		}
	}

	private void WritePart(DocumentPart2 part, string name)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// Each part gets a new relationship id, and its encoded bytes are stored under that id
			// through `kml()`.
			string id = this.NextRelationshipId();
			// The string returned by the encoder is written after the id, and an extra fixed
			// element is added only when `vph()` is true.
			string str = BinaryEncoder2.lby(part, memoryStream);
			this.kml().Add(id, memoryStream.ToArray());
			this.writer.aext(spr0441.nh.yi(16995), this.ToXmlValue(part.vpg()), this.namespaceMap[spr0441.nh.yi(16995)]);
			this.writer.aexs(spr0441.nh.yi(16995), spr0441.nh.yi(16995), this.namespaceMap[spr0441.nh.yi(16995)], id);
			if (part.vph())
			{
				this.writer.aexs(spr0441.nh.yi(16995), spr0441.nh.yi(16995), this.namespaceMap[spr0441.nh.yi(16995)], spr0441.nh.yi(17055));
			}
			this.writer.aexs(spr0441.nh.yi(16995), spr0441.nh.yi(16995), this.namespaceMap[spr0441.nh.yi(16995)], str);
			this.writer.aexs();
			// Records that at least one embedded part was written.
			this.hasEmbeddedFiles = true;
		}
	}

	private void ResetRelationshipIndex()
	{
		this.relationshipIndex = 0;
	}

	private string NextRelationshipId()
	{
		string format = spr0441.nh.yi(17101);
		// The index is incremented before formatting, so the first id after
		// `ResetRelationshipIndex` uses 1.
		this.relationshipIndex++;
		return string.Format(format, this.relationshipIndex);
	}

	private string ToXmlValue(Alignment style)
	{
		switch (style)
		{
		case Alignment.Regular:
			return spr0441.nh.yi(17113);
		case Alignment.Bold:
			return spr0441.nh.yi(17096);
		case Alignment.Italic:
			return spr0441.nh.yi(17134);
		case Alignment.BoldItalic:
			return spr0441.nh.yi(17155);
		}
		// Only the four named styles are mapped; any other value throws instead of writing an
		// empty string.
		throw new ArgumentException(spr0441.nh.yi(17168));
	}

	private void WriteDocumentPart()
	{
		this.namespaceMap = this.document.DocxNameSpace.xij()["settings"];
		// 5000 is only the starting capacity of the stream, which still grows as needed.
		MemoryStream memoryStream = new MemoryStream(5000);
		this.writer = this.CreateWriter(memoryStream);
		this.writer.aext("settings", spr0441.nh.yi(14508), this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(14508), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17183), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(14508), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17206), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17242), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17230), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17274), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17261), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17296), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17329), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17319), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17364), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(14522), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(14499), null, this.namespaceMap["settings"]);
		this.writer.aexs("settings", spr0441.nh.yi(17353), null, this.namespaceMap["settings"]);
		// When `bnp()` returns 15, one extra element is written and the value chosen below also
		// changes; any other value takes the else branch.
		if (this.document.bnp() == 15)
		{
			this.writer.aexs("settings", spr0441.nh.yi(17422), null, this.namespaceMap["settings"]);
		}
		string a_;
		if (this.document.bnp() == 15)
		{
			a_ = spr0441.nh.yi(17453);
		}
		else
		{
			a_ = spr0441.nh.yi(17430);
		}
		this.writer.aexs("settings", spr0441.nh.yi(17430), null, a_);
		// The background and the sections are written last, inside the same root, before it is
		// closed.
		this.WriteBackground(this.document.Background);
		this.WriteSections();
		this.writer.aexs();
		this.writer.aexw();
		this.archive.AddEntry("settings", memoryStream, false, FileAttributes.Archive);
	}

	private void WriteCorePropertiesPart()
	{
		// Despite the method name, this writes a "styles" part using the "styles" namespace map,
		// with one element whose identifier comes from `NextIdentifier`.
		this.namespaceMap = this.document.DocxNameSpace.xij()["styles"];
		MemoryStream memoryStream = new MemoryStream();
		this.writer = this.CreateWriter(memoryStream);
		this.writer.aexu("styles", this.namespaceMap["styles"]);
		this.WriteXmlElement(memoryStream, this.NextIdentifier(), "styles", "styles");
		this.writer.aexs();
		this.writer.aexw();
		this.archive.AddEntry("styles", memoryStream, false, FileAttributes.Archive);
	}

	private void WriteVbaProjectPart()
	{
		// The VBA project stream from the document is added as it is, with no XML writer involved.
		this.archive.AddEntry("vbaProject", this.document.VbaProject, false, FileAttributes.Archive);
	}
}
