/*
 * Converts nine string fields, each with a getter and setter overload, to and from a byte array
 * laid out as three header values followed by eighteen length-prefixed slots in a fixed order.
 * Parse walks that layout and keeps some slots while stepping over the rest. Serialize writes the
 * header fields back and then the slots in the same order, putting zeros where a field is empty or
 * a slot is skipped.
 */
using System;
using System.IO;

internal class FontNameTable
{
	/// <summary>
	/// Starts at 18, the number of slots Parse walks and Serialize writes, and is written back as
	/// is unless Parse replaced it.
	/// </summary>
	private ushort count = 18;

	private ushort stringOffset;

	private string copyright;

	private string fontFamily;

	private string trademark;

	private string manufacturer;

	private string designer;

	private string description;

	private string vendorUrl;

	private string licenseUrl;

	private string postScriptName;

	/// <summary>
	/// Only Parse replaces this, so a table serialized without parsing carries ushort.MaxValue in
	/// its first header position.
	/// </summary>
	private ushort format = ushort.MaxValue;

	internal string Copyright()
	{
		return copyright;
	}

	internal void Copyright(string value)
	{
		copyright = value;
	}

	internal string FontFamily()
	{
		return fontFamily;
	}

	internal void FontFamily(string value)
	{
		fontFamily = value;
	}

	internal string Trademark()
	{
		return trademark;
	}

	internal void Trademark(string value)
	{
		trademark = value;
	}

	internal string Manufacturer()
	{
		return manufacturer;
	}

	internal void Manufacturer(string value)
	{
		manufacturer = value;
	}

	internal string Designer()
	{
		return designer;
	}

	internal void Designer(string value)
	{
		designer = value;
	}

	internal string Description()
	{
		return description;
	}

	internal void Description(string value)
	{
		description = value;
	}

	internal string VendorUrl()
	{
		return vendorUrl;
	}

	internal void VendorUrl(string value)
	{
		vendorUrl = value;
	}

	internal string LicenseUrl()
	{
		return licenseUrl;
	}

	internal void LicenseUrl(string value)
	{
		licenseUrl = value;
	}

	internal string PostScriptName()
	{
		return postScriptName;
	}

	internal void PostScriptName(string value)
	{
		postScriptName = value;
	}

	internal void Parse(byte[] data)
	{
		// Shorter input leaves every field unchanged. 42 bytes is a table whose 18 lengths are all
		// zero: 6 header bytes plus 18 two-byte prefixes.
		if (data.Length < 42)
		{
			return;
		}
		int offset = 0;
		format = sprព.ᜁ(data, offset);
		offset += 2;
		count = sprព.ᜁ(data, offset);
		offset += 2;
		stringOffset = sprព.ᜁ(data, offset);
		offset += 2;
		// The first slot is read only to skip it. Lengths count two-byte units, so a length of 5
		// moves offset 10 bytes past the text.
		ushort length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		copyright = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		fontFamily = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		trademark = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		manufacturer = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		// The slot between manufacturer and designer is skipped.
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		designer = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		description = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		vendorUrl = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		licenseUrl = sprព.ᜀ(data, offset, (ushort)(length * 2));
		offset += length * 2;
		// The seven slots from here down to the last prefix are skipped.
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		offset += length * 2;
		length = sprព.ᜁ(data, offset);
		offset += 2;
		// Unlike the other fields, a zero length leaves postScriptName holding its earlier value
		// instead of overwriting it.
		if (length > 0)
		{
			postScriptName = sprព.ᜀ(data, offset, (ushort)(length * 2));
		}
	}

	internal byte[] Serialize()
	{
		MemoryStream stream = new MemoryStream();
		sprព.ᜀ(stream, format);
		sprព.ᜀ(stream, count);
		sprព.ᜀ(stream, stringOffset);
		// Every slot that Parse skips is written as zero here, so its parsed content is not
		// written back.
		sprព.ᜀ(stream, (ushort)0);
		if (!string.IsNullOrEmpty(copyright))
		{
			sprព.ᜀ(stream, copyright);
		}
		else
		{
			// A null or empty field puts 0 in its slot, which Parse reads back as a zero length.
			sprព.ᜀ(stream, (ushort)0);
		}
		if (!string.IsNullOrEmpty(fontFamily))
		{
			sprព.ᜀ(stream, fontFamily);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		if (!string.IsNullOrEmpty(trademark))
		{
			sprព.ᜀ(stream, trademark);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		if (!string.IsNullOrEmpty(manufacturer))
		{
			sprព.ᜀ(stream, manufacturer);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		sprព.ᜀ(stream, (ushort)0);
		if (!string.IsNullOrEmpty(designer))
		{
			sprព.ᜀ(stream, designer);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		if (!string.IsNullOrEmpty(description))
		{
			sprព.ᜀ(stream, description);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		if (!string.IsNullOrEmpty(vendorUrl))
		{
			sprព.ᜀ(stream, vendorUrl);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		if (!string.IsNullOrEmpty(licenseUrl))
		{
			sprព.ᜀ(stream, licenseUrl);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		sprព.ᜀ(stream, (ushort)0);
		sprព.ᜀ(stream, (ushort)0);
		sprព.ᜀ(stream, (ushort)0);
		sprព.ᜀ(stream, (ushort)0);
		sprព.ᜀ(stream, (ushort)0);
		sprព.ᜀ(stream, (ushort)0);
		sprព.ᜀ(stream, (ushort)0);
		if (!string.IsNullOrEmpty(postScriptName))
		{
			// The 15-character truncation is stored back into the field, so later reads of
			// PostScriptName see the shortened value.
			if (postScriptName.Length > 15)
			{
				postScriptName = postScriptName.Substring(0, 15);
			}
			sprព.ᜀ(stream, postScriptName);
		}
		else
		{
			sprព.ᜀ(stream, (ushort)0);
		}
		byte[] array = new byte[stream.Length];
		// GetBuffer can return more bytes than were written, so copying exactly stream.Length
		// bytes drops the unused capacity.
		Buffer.BlockCopy(stream.GetBuffer(), 0, array, 0, (int)stream.Length);
		return array;
	}
}
