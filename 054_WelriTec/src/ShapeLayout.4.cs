/*
 * Converts a shape's position and wrapping into a fixed 26-byte binary record and back: one
 * constructor decodes a record from a stream, the other derives one from a live shape, and the
 * IRecord writer emits the same layout. ApplyTo copies a decoded record onto a shape, setting only
 * the properties the shape does not already have. Behind-text placement travels as InFrontOfText
 * plus the BehindText flag and is mapped back on reading and applying.
 */
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
internal class ShapeLayout : IRecord
{
	/// <summary>
	/// Five Int32 coordinates (20 bytes), one UInt16 flag word (2) and the Int32 ZIndex (4) give
	/// 26.
	/// </summary>
	internal const int RecordSize = 26;

	internal int ShapeId;

	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;

	internal bool UseLayoutFlag;

	internal HorizontalOrigin HorizontalOrigin;

	internal VerticalOrigin VerticalOrigin;

	internal TextWrappingStyle WrappingStyle;

	internal TextWrappingType WrappingType;

	internal bool AllowOverlap;

	internal bool BehindText;

	internal bool AnchorLocked;

	internal int ZIndex;

	internal static bool IsLoaded;

	internal ShapeLayout(BinaryReader reader)
	{
		ShapeId = reader.ReadInt32();
		Left = reader.ReadInt32();
		Top = reader.ReadInt32();
		Right = reader.ReadInt32();
		Bottom = reader.ReadInt32();
		// Bit 0 is the use flag, bits 1-2 the horizontal origin, 3-4 the vertical origin, 5-8 the
		// wrapping style, 9-12 the wrapping type, and 13-15 overlap, behind and anchor lock; e.g.
		// 0x23 gives use flag set, horizontal 1, vertical 0, style 1.
		int flags = reader.ReadUInt16();
		UseLayoutFlag = (flags & 1) != 0;
		HorizontalOrigin = (HorizontalOrigin)((flags & 6) >> 1);
		VerticalOrigin = (VerticalOrigin)((flags & 0x18) >> 3);
		WrappingStyle = (TextWrappingStyle)((flags & 0x1E0) >> 5);
		WrappingType = (TextWrappingType)((flags & 0x1E00) >> 9);
		AllowOverlap = (flags & 0x2000) != 0;
		BehindText = (flags & 0x4000) != 0;
		AnchorLocked = (flags & 0x8000) != 0;
		// The record stores behind-text shapes as InFrontOfText with BehindText set, so the pair
		// is turned back into Behind.
		if (BehindText && WrappingStyle == TextWrappingStyle.InFrontOfText)
		{
			WrappingStyle = TextWrappingStyle.Behind;
		}
		ZIndex = reader.ReadInt32();
	}

	internal ShapeLayout(ShapeBase shape)
	{
		ShapeId = shape.Id;
		UseLayoutFlag = false;
		AllowOverlap = false;
		LayoutHelper bounds = LayoutHelper.ᜀ(shape);
		TextWrappingStyle textWrappingStyle = (TextWrappingStyle)shape.GetShapeAttribute(4097);
		// Inline shapes become an anchored, locked InFrontOfText shape at offset zero, relative to
		// column and paragraph.
		if (textWrappingStyle == TextWrappingStyle.Inline)
		{
			bounds.cnc = 0.0;
			bounds.cnd = 0.0;
			HorizontalOrigin = HorizontalOrigin.Column;
			VerticalOrigin = VerticalOrigin.Paragraph;
			WrappingStyle = TextWrappingStyle.InFrontOfText;
			WrappingType = TextWrappingType.Both;
			BehindText = false;
			AnchorLocked = true;
		}
		else
		{
			HorizontalOrigin = shape.HorizontalOrigin;
			VerticalOrigin = shape.VerticalOrigin;
			if (HorizontalOrigin > HorizontalOrigin.Column)
			{
				HorizontalOrigin = HorizontalOrigin.Column;
			}
			if (VerticalOrigin > VerticalOrigin.Paragraph)
			{
				VerticalOrigin = VerticalOrigin.Paragraph;
			}
			// Behind is stored as InFrontOfText; the separate BehindText flag keeps the
			// distinction.
			WrappingStyle = ((textWrappingStyle == TextWrappingStyle.Behind) ? TextWrappingStyle.InFrontOfText : textWrappingStyle);
			WrappingType = shape.TextWrappingType;
			BehindText = shape.BehindText;
			AnchorLocked = shape.AnchorLocked;
		}
		Left = TwipsConverter.ᜋ(bounds.cnc);
		Top = TwipsConverter.ᜋ(bounds.cnd);
		// Right and Bottom add bounds.ᜂ and bounds.ᜃ to the offsets before conversion, so the
		// record holds edges, not sizes.
		Right = TwipsConverter.ᜋ(bounds.cnc + bounds.ᜂ);
		Bottom = TwipsConverter.ᜋ(bounds.cnd + bounds.ᜃ);
		ZIndex = 0;
	}

	void IRecord.ᜀ(BinaryWriter writer)
	{
		writer.Write(ShapeId);
		writer.Write(Left);
		writer.Write(Top);
		writer.Write(Right);
		writer.Write(Bottom);
		int flags = 0;
		flags |= (UseLayoutFlag ? 1 : 0);
		flags |= (int)HorizontalOrigin << 1;
		flags |= (int)VerticalOrigin << 3;
		flags |= (int)WrappingStyle << 5;
		flags |= (int)WrappingType << 9;
		flags |= (AllowOverlap ? 0x2000 : 0);
		flags |= (BehindText ? 0x4000 : 0);
		flags |= (AnchorLocked ? 0x8000 : 0);
		// Each enum value must fit its bit range, e.g. wrapping style below 16; larger values
		// would spill into neighbouring flags or be cut off by the ushort cast.
		writer.Write((ushort)flags);
		writer.Write(ZIndex);
	}

	internal void ApplyTo(ShapeBase shape, bool skipOrigins)
	{
		LayoutHelper.ᜁ(shape, Left, Right, Top, Bottom);
		sprᷭ shapePr = shape.ShapePr;
		SetIfMissing(shapePr, 4098, WrappingType);
		SetIfMissing(shapePr, 4099, AnchorLocked);
		SetIfMissing(shapePr, 954, BehindText);
		// Picks between Behind and InFrontOfText by shapePr.ᜋ(); this rewrites the record's own
		// field and must run before 4097 is set.
		if (shapePr.ᜋ())
		{
			if (WrappingStyle == TextWrappingStyle.InFrontOfText)
			{
				WrappingStyle = TextWrappingStyle.Behind;
			}
		}
		else if (WrappingStyle == TextWrappingStyle.Behind)
		{
			WrappingStyle = TextWrappingStyle.InFrontOfText;
		}
		SetIfMissing(shapePr, 4097, WrappingStyle);
		// With skipOrigins the shape keeps whatever origins it already has.
		if (!skipOrigins)
		{
			SetIfMissing(shapePr, 912, HorizontalOrigin);
			SetIfMissing(shapePr, 914, VerticalOrigin);
		}
	}

	private static void SetIfMissing(sprᷭ properties, int key, object value)
	{
		// Existing attributes win, so applying a record never overwrites values already set on the
		// shape.
		if (!properties.dwh(key))
		{
			properties.SetAttr(key, value);
		}
	}

	static ShapeLayout()
	{
	}
}
