/*
 * Collects a shape's properties, keyed by numeric id, and writes them out as a single element with
 * attributes. SetProperty encodes most values to strings when they arrive and stores them in one
 * field per id. Write then sends these fields to the document writer in a fixed order. Write does
 * nothing unless binary data, an alternate id or the 0x10c colour has been set, so all SetProperty
 * calls must come before Write. PrimaryId and AlternateId can also be set from outside the class.
 */
using System.Drawing;
using WelriTec;

internal partial class ShapePropertyWriter
{
	private readonly DocumentWriter writer;
	private readonly ValueSource names;
	/// <summary>
	/// Every field starts as null and stays null until its id is passed to SetProperty, so null
	/// means the value was never supplied.
	/// </summary>
	private byte[] data = null;
	private string primaryId = null;
	private string title = null;
	private string alternateId = null;
	/// <summary>
	/// Each field suffix is the decimal form of its hex id in SetProperty; for example, 256 is
	/// 0x100 and 268 is 0x10c.
	/// </summary>
	private string property256 = null;
	private string property257 = null;
	private string property258 = null;
	private string property259 = null;
	private string color263 = null;
	private string property264 = null;
	private string property265 = null;
	private string property266 = null;
	private string color268 = null;
	private string property313 = null;
	private string property316 = null;
	private string property317 = null;
	private string property318 = null;
	private string property319 = null;
	private string color282 = null;

	internal ShapePropertyWriter(ShapeCore shape, DocumentWriter writer, ValueSource names)
	{
		// The writer and names are kept for Write, which uses names to supply the attribute names
		// for the primary and alternate ids.
		this.writer = writer;

		this.shape = shape;

		this.names = names;
	}

	internal void SetProperty(int id, object value)
	{
		// Ids without a case are ignored silently. A value of the wrong type throws
		// InvalidCastException at the cast.
		switch (id)
		{
			case 0x100:
				this.property256 = PropertyEncoder.Encode(value);
				return;

			case 0x101:
				this.property257 = PropertyEncoder.Encode(value);
				return;

			case 0x102:
				this.property258 = PropertyEncoder.Encode(value);
				return;

			case 0x103:
				this.property259 = PropertyEncoder.Encode(value);
				return;

			case 0x107:
				// For this id the value must be a boxed Color, not an int.
				this.color263 = ColorEncoder.Encode((Color)value);
				return;

			case 0x108:
				this.property264 = PropertyEncoder.Encode(value);
				return;

			case 0x109:
				this.property265 = PropertyEncoder.Encode(value);
				return;

			case 0x10a:
				this.property266 = PropertyEncoder.Encode(value);
				return;

			case 0x10c:
				{
					// Reads the int as ARGB, swaps the red and blue channels and forces alpha to
					// 0xef. For example, 0x00112233 (A=0, R=0x11, G=0x22, B=0x33) becomes A=0xef,
					// R=0x33, G=0x22, B=0x11.
					Color color = Color.FromArgb((int)value);
					this.color268 = ColorEncoder.Encode(Color.FromArgb(0xef, color.B, color.G, color.R));
					return;
				}

			case 0x11a:
				{
					Color color2 = Color.FromArgb((int)value);
					// Swaps red and blue as in the 0x10c case, but keeps the original alpha.
					this.color282 = ColorEncoder.Encode(Color.FromArgb(color2.A, color2.B, color2.G, color2.R));
					return;
				}

			case 0x139:
				this.property313 = PropertyEncoder.EncodeRaw(value);
				return;

			case 0x13c:
				this.property316 = PropertyEncoder.EncodeRaw(value);
				return;

			case 0x13d:
				this.property317 = PropertyEncoder.Encode(value, false);
				return;

			case 0x13e:
				this.property318 = PropertyEncoder.Encode(value, false);
				return;

			case 0x13f:
				this.property319 = PropertyEncoder.EncodeRaw(value);
				return;

			case 0x1006:
				// Stores the array reference without copying it, so later changes made by the
				// caller show up in Data and in Write.
				this.data = (byte[])value;
				return;

			case 0x1007:
				this.title = (string)value;
				return;

			case 0x1008:
				this.alternateId = (string)value;
				return;
		}
	}

	internal void Write()
	{
		// Any one of these three values is enough to produce output; the other properties alone
		// write nothing.
		if (this.data == null && this.alternateId == null && this.color268 == null)
		{
			return;
		}
		this.writer.WriteStartElement(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19));
		this.writer.WriteOptionalAttribute(this.names.PrimaryName, this.primaryId);
		// String comparison in C# is by value, so if primary and alternate ids are equal, for
		// example both "a", the alternate attribute is left out. It is also left out when there is
		// no data.
		if (this.data != null && this.alternateId != this.primaryId)
		{
			this.writer.WriteOptionalAttribute(this.names.AlternateName, this.alternateId);
		}
		// Title is the one value passed to WriteAttribute instead of WriteOptionalAttribute.
		this.writer.WriteAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.title);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property256);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property257);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property258);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property259);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.color263);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property264);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property265);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property266);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property317);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.property318);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.color268);
		this.writer.WriteOptionalAttribute(BookmarkStart.b("䁐\ue90c摺愀䛆畉敌", 19), this.color282);
		this.writer.WriteEndElement();
	}

	internal byte[] Data
	{
		get
		{
			// Returns the same array that SetProperty stored, not a copy.
			return this.data;
		}
	}

	internal string PrimaryId
	{
		// Within this class, primaryId is only assigned through this setter, so Write emits it
		// only when a caller has set it beforehand.
		get
		{
			return this.primaryId;
		}
		set
		{
			this.primaryId = value;
		}
	}

	internal string AlternateId
	{
		get
		{
			return this.alternateId;
		}
		set
		{
			this.alternateId = value;
		}
	}
}
