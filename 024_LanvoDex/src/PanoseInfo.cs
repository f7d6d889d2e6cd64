/*
 * Holds ten one-byte style classification values and moves them between a binary stream and a byte
 * array. ReadContent, WriteContent and ToBytes all use the same fixed field order, Family first
 * and Height last. Because of this, a record written by one is read back unchanged by the other.
 * Changing the order in one place breaks that round trip.
 */
using System.IO;

internal partial class PanoseInfo : RecordBase
{
	internal FamilyType Family
	{
		get
		{
			return family;
		}
		set
		{
			family = value;
		}
	}

	internal SerifStyle Serif
	{
		get
		{
			return serif;
		}
		set
		{
			serif = value;
		}
	}

	internal Weight WeightValue
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	internal Proportion ProportionValue
	{
		get
		{
			return proportion;
		}
		set
		{
			proportion = value;
		}
	}

	internal Contrast ContrastValue
	{
		get
		{
			return contrast;
		}
		set
		{
			contrast = value;
		}
	}

	internal StrokeVariation StrokeVariationValue
	{
		get
		{
			return strokeVariation;
		}
		set
		{
			strokeVariation = value;
		}
	}

	internal ArmStyle ArmStyleValue
	{
		get
		{
			return armStyle;
		}
		set
		{
			armStyle = value;
		}
	}

	internal Letterform LetterformValue
	{
		get
		{
			return letterform;
		}
		set
		{
			letterform = value;
		}
	}

	internal Midline MidlineValue
	{
		get
		{
			return midline;
		}
		set
		{
			midline = value;
		}
	}

	internal Height HeightValue
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// Each byte is cast straight to its enum with no range check, so values outside the
		// defined members are kept as they are.
		Family = (FamilyType)reader.ReadByte();
		Serif = (SerifStyle)reader.ReadByte();
		WeightValue = (Weight)reader.ReadByte();
		ProportionValue = (Proportion)reader.ReadByte();
		ContrastValue = (Contrast)reader.ReadByte();
		StrokeVariationValue = (StrokeVariation)reader.ReadByte();
		ArmStyleValue = (ArmStyle)reader.ReadByte();
		LetterformValue = (Letterform)reader.ReadByte();
		MidlineValue = (Midline)reader.ReadByte();
		HeightValue = (Height)reader.ReadByte();
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// Casts back to byte in the read order, so the written record is always exactly ten bytes.
		writer.Write((byte)Family);
		writer.Write((byte)Serif);
		writer.Write((byte)WeightValue);
		writer.Write((byte)ProportionValue);
		writer.Write((byte)ContrastValue);
		writer.Write((byte)StrokeVariationValue);
		writer.Write((byte)ArmStyleValue);
		writer.Write((byte)LetterformValue);
		writer.Write((byte)MidlineValue);
		writer.Write((byte)HeightValue);
	}

	internal byte[] ToBytes()
	{
		// Returns the same ten bytes WriteContent emits, for callers that need the raw array
		// rather than a stream.
		return new byte[10]
		{
			(byte)Family,
			(byte)Serif,
			(byte)WeightValue,
			(byte)ProportionValue,
			(byte)ContrastValue,
			(byte)StrokeVariationValue,
			(byte)ArmStyleValue,
			(byte)LetterformValue,
			(byte)MidlineValue,
			(byte)HeightValue
		};
	}

	/// <summary>
	/// Sets all ten fields to their PAN_ANY member. The assignment order here does not matter,
	/// because each field is independent.
	/// </summary>
	internal static PanoseInfo CreateDefault()
	{
		PanoseInfo info = new PanoseInfo();
		info.ArmStyleValue = ArmStyle.PAN_ANY;
		info.ContrastValue = Contrast.PAN_ANY;
		info.Family = FamilyType.PAN_ANY;
		info.HeightValue = Height.PAN_ANY;
		info.LetterformValue = Letterform.PAN_ANY;
		info.MidlineValue = Midline.PAN_ANY;
		info.ProportionValue = Proportion.PAN_ANY;
		info.Serif = SerifStyle.PAN_ANY;
		info.StrokeVariationValue = StrokeVariation.PAN_ANY;
		info.WeightValue = Weight.PAN_ANY;
		return info;
	}

	public PanoseInfo()
	{
	}
}
