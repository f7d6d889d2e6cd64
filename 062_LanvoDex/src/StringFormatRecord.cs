using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;

/// <summary>
/// Holds one string format read from an enhanced metafile record; the field initialisers are the
/// values used when a record is built without Read.
/// </summary>
internal class StringFormatRecord
{
	private EmfPlusStringFormatFlags flags;

	private EmfPlusStringAlignment lineAlignment;

	private EmfPlusStringAlignment alignment;

	private float leadingMargin = 0.16666667f;

	private float tracking = 1.03f;

	private float trailingMargin = 0.16666667f;

	private EmfPlusStringTrimming trimming = EmfPlusStringTrimming.Character;

	public EmfPlusStringAlignment Alignment
	{
		get
		{
			return this.alignment;
		}
		set
		{
			this.alignment = value;
		}
	}

	public EmfPlusStringAlignment LineAlignment
	{
		get
		{
			return this.lineAlignment;
		}
		set
		{
			this.lineAlignment = value;
		}
	}

	public float LeadingMargin
	{
		get
		{
			return this.leadingMargin;
		}
		set
		{
			this.leadingMargin = value;
		}
	}

	public float TrailingMargin
	{
		get
		{
			return this.trailingMargin;
		}
		set
		{
			this.trailingMargin = value;
		}
	}

	public float Tracking
	{
		get
		{
			return this.tracking;
		}
		set
		{
			this.tracking = value;
		}
	}

	public EmfPlusStringTrimming Trimming
	{
		get
		{
			return this.trimming;
		}
		set
		{
			this.trimming = value;
		}
	}

	public EmfPlusStringFormatFlags Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	public bool IsRightToLeft
	{
		get
		{
			return (this.flags & EmfPlusStringFormatFlags.DirectionRightToLeft) != 0;
		}
	}

	public bool IsVertical
	{
		get
		{
			return (this.flags & EmfPlusStringFormatFlags.DirectionVertical) != 0;
		}
	}

	public bool MeasureTrailingSpaces
	{
		get
		{
			return (this.flags & EmfPlusStringFormatFlags.MeasureTrailingSpaces) != 0;
		}
	}

	public bool NoWrap
	{
		get
		{
			return (this.flags & EmfPlusStringFormatFlags.NoWrap) != 0;
		}
	}

	public bool LineLimit
	{
		get
		{
			return (this.flags & EmfPlusStringFormatFlags.LineLimit) != 0;
		}
	}

	public bool NoClip
	{
		get
		{
			return (this.flags & EmfPlusStringFormatFlags.NoClip) != 0;
		}
	}

	/// <summary>
	/// Reads the fields in a fixed stream order, so every skipped value must still be consumed or
	/// all later fields shift out of place.
	/// </summary>
	public static StringFormatRecord Read(sprἾ reader)
	{
		StringFormatRecord format = new StringFormatRecord();
		reader.ReadInt32();
		// Flags are read unsigned and widened through long before the enum cast, so a set top bit
		// survives instead of going through a signed int.
		format.flags = (EmfPlusStringFormatFlags)(long)reader.ReadUInt32();
		reader.ReadInt32();
		format.alignment = (EmfPlusStringAlignment)reader.ReadInt32();
		format.lineAlignment = (EmfPlusStringAlignment)reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		// A float sits between the skipped integers here; reading it as an integer would consume
		// the same four bytes but keeps the layout explicit.
		reader.ReadSingle();
		reader.ReadInt32();
		format.leadingMargin = reader.ReadSingle();
		format.trailingMargin = reader.ReadSingle();
		format.tracking = reader.ReadSingle();
		format.trimming = (EmfPlusStringTrimming)reader.ReadInt32();
		return format;
	}

	/// <summary>
	/// Copies every field, so a clone can be changed without affecting the record it came from.
	/// </summary>
	public StringFormatRecord Clone()
	{
		return new StringFormatRecord
		{
			flags = this.Flags,
			alignment = this.Alignment,
			lineAlignment = this.LineAlignment,
			leadingMargin = this.LeadingMargin,
			trailingMargin = this.TrailingMargin,
			tracking = this.Tracking,
			trimming = this.Trimming
		};
	}
}
