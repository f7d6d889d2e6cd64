/*
 * Holds string format settings taken from a metafile record: flags, alignment, line alignment,
 * insets, scale factor and trimming. Read fills an instance from the reader in a fixed field
 * order, the flag queries each test one bit of formatFlags, and Clone copies the seven stored
 * fields into a new instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class TextFormat
{
	public EmfPlusStringAlignment GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(EmfPlusStringAlignment value)
	{
		alignment = value;
	}

	public EmfPlusStringAlignment GetLineAlignment()
	{
		return lineAlignment;
	}

	public void SetLineAlignment(EmfPlusStringAlignment value)
	{
		lineAlignment = value;
	}

	public float GetLeftInset()
	{
		return leftInset;
	}

	public void SetLeftInset(float value)
	{
		leftInset = value;
	}

	public float GetRightInset()
	{
		return rightInset;
	}

	public void SetRightInset(float value)
	{
		rightInset = value;
	}

	public float GetScaleFactor()
	{
		return scaleFactor;
	}

	public void SetScaleFactor(float value)
	{
		scaleFactor = value;
	}

	public EmfPlusStringTrimming GetTrimming()
	{
		return trimming;
	}

	public void SetTrimming(EmfPlusStringTrimming value)
	{
		trimming = value;
	}

	public EmfPlusStringFormatFlags GetFormatFlags()
	{
		return formatFlags;
	}

	public void SetFormatFlags(EmfPlusStringFormatFlags value)
	{
		formatFlags = value;
	}

	/// <summary>
	/// Each query masks a single EmfPlusStringFormatFlags bit, so several can be true at once, and
	/// all are false while formatFlags is zero.
	/// </summary>
	public bool IsRightToLeft()
	{
		return (formatFlags & EmfPlusStringFormatFlags.DirectionRightToLeft) != 0;
	}

	public bool IsVertical()
	{
		return (formatFlags & EmfPlusStringFormatFlags.DirectionVertical) != 0;
	}

	public bool MeasureTrailingSpaces()
	{
		return (formatFlags & EmfPlusStringFormatFlags.MeasureTrailingSpaces) != 0;
	}

	public bool NoWrap()
	{
		return (formatFlags & EmfPlusStringFormatFlags.NoWrap) != 0;
	}

	public bool LineLimit()
	{
		return (formatFlags & EmfPlusStringFormatFlags.LineLimit) != 0;
	}

	public bool NoClip()
	{
		return (formatFlags & EmfPlusStringFormatFlags.NoClip) != 0;
	}

	/// <summary>
	/// Thirteen values are read in sequence. Six are read and dropped only to advance the reader,
	/// so removing any of those reads would shift every later field and store the wrong values.
	/// </summary>
	public static TextFormat Read(MetafileReader reader)
	{
		TextFormat format = new TextFormat();
		reader.ReadInt32();
		format.formatFlags = (EmfPlusStringFormatFlags)reader.ReadUInt32();
		reader.ReadInt32();
		format.alignment = (EmfPlusStringAlignment)reader.ReadInt32();
		format.lineAlignment = (EmfPlusStringAlignment)reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadSingle();
		reader.ReadInt32();
		format.leftInset = reader.ReadSingle();
		format.rightInset = reader.ReadSingle();
		format.scaleFactor = reader.ReadSingle();
		format.trimming = (EmfPlusStringTrimming)reader.ReadInt32();
		return format;
	}

	public TextFormat Clone()
	{
		// All seven fields are enums or floats, so the clone holds its own values and later setter
		// calls on either instance leave the other unchanged.
		TextFormat format = new TextFormat();
		format.formatFlags = GetFormatFlags();
		format.alignment = GetAlignment();
		format.lineAlignment = GetLineAlignment();
		format.leftInset = GetLeftInset();
		format.rightInset = GetRightInset();
		format.scaleFactor = GetScaleFactor();
		format.trimming = GetTrimming();
		return format;
	}

	/// <summary>
	/// These defaults (insets of 0.16666667, a scale of 1.03 and Character trimming) apply only to
	/// instances built with new; Read overwrites every stored field.
	/// </summary>
	private float leftInset = 0.16666667f;

	private EmfPlusStringFormatFlags formatFlags;

	private float scaleFactor = 1.03f;

	private float rightInset = 0.16666667f;

	private EmfPlusStringTrimming trimming = EmfPlusStringTrimming.Character;

	private EmfPlusStringAlignment lineAlignment;

	private EmfPlusStringAlignment alignment;
}
