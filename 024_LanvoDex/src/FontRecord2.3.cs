/*
 * Holds a binary font record read from and written to a chunk stream in one fixed field order.
 * Deserialize rejects input unless two header fields equal fixed constants. EffectiveFontStyle
 * maps the low three bits of Flags onto FontStyle flags, and the IsEnabled pair reads and writes
 * EnabledFlag with inverted sense.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal partial class FontRecord2 : SerializableRecord
{
	/// <summary>
	/// EnabledFlag uses inverted logic: 0 means enabled, so any nonzero value reads as disabled.
	/// </summary>
	internal bool IsEnabled()
	{
		return EnabledFlag == 0;
	}

	internal void IsEnabled(bool value)
	{
		// Writes 0 for true and 1 for false, so IsEnabled(true) followed by IsEnabled() returns
		// true.
		EnabledFlag = (short)((!value) ? 1u : 0u);
	}

	internal FontStyle EffectiveFontStyle()
	{
		FontStyle fontStyle = FontStyle.Regular;
		// Each bit of Flags is copied onto the FontStyle flag of the same value (4 Underline, 2
		// Italic, 1 Bold); for example, Flags 5 gives Bold | Underline.
		fontStyle = (FontStyle)((int)fontStyle | ((Flags & 4) != 0 ? 4 : 0));
		fontStyle = (FontStyle)((int)fontStyle | ((Flags & 2) != 0 ? 2 : 0));
		return (FontStyle)((int)fontStyle | ((Flags & 1) != 0 ? 1 : 0));
	}

	internal static FontRecord2 Deserialize(BinaryChunkReader reader)
	{
		FontRecord2 record = new FontRecord2();
		record.Version2 = reader.zww();
		if (record.Version2 != 65536)
		{
			throw new NotSupportedException(PdfNamedAction.b("᩶", 10));
		}
		record.HeaderOffset = reader.zww();
		record.DataOffset = reader.zww();
		record.Checksum = reader.zww();
		// Reading stops here, before any metrics are read, when this field is not the expected
		// constant.
		if (record.Checksum != 1594834165)
		{
			throw new NotSupportedException(PdfNamedAction.b("᩶", 10));
		}
		record.Ascent = reader.zwy();
		record.Descent = reader.zwy();
		record.LineGap = reader.zwz();
		record.CapHeight = reader.zwz();
		record.Left2 = reader.zwx();
		record.Top2 = reader.zwx();
		record.Right2 = reader.zwx();
		record.Bottom2 = reader.zwx();
		record.Flags = reader.zwy();
		record.Style2 = reader.zwy();
		record.MinX = reader.zwx();
		record.EnabledFlag = reader.zwx();
		record.Extra = reader.zwx();
		return record;
	}

	internal override void Serialize(BinaryChunkWriter writer)
	{
		// The write order mirrors Deserialize field by field, so a record survives a round trip.
		writer.zwp(Version2);
		writer.zwp(HeaderOffset);
		writer.zwp(DataOffset);
		writer.zwp(Checksum);
		writer.zwr((int)Ascent);
		writer.zwr((int)Descent);
		writer.zwp(LineGap);
		writer.zwp(CapHeight);
		writer.zwq(Left2);
		writer.zwq(Top2);
		writer.zwq(Right2);
		writer.zwq(Bottom2);
		writer.zwr((int)Flags);
		writer.zwr((int)Style2);
		writer.zwq(MinX);
		writer.zwq(EnabledFlag);
		writer.zwq(Extra);
	}
}
