/*
 * Stores a preferred width as two keyed entries, a float Width and an FtsWidth unit, which default
 * to 0 and Auto. WidthType reports Auto for a Percentage or Point unit when Width is zero or
 * negative, and RawWidthType returns the stored unit. HasWidth and WidthInTwips use the adjusted
 * unit.
 */
using System;
using WelriTec.Formatting;
using WelriTec.Reporting;
using WelriTec;

internal class PreferredWidthAttributes : WordAttrCollection
{
	internal const short WidthKey = 1;
	internal const short WidthTypeKey = 2;
	# region constructors

	public PreferredWidthAttributes(FormatBase formatBase, int sprmCode)
		: base(formatBase, sprmCode)
	{
	}

	internal PreferredWidthAttributes() : base() { }

	internal PreferredWidthAttributes(FtsWidth unit, int value)
	{
		this.WidthType = unit;
		this.Width = value;
	}
	# endregion



	/// <summary>
	/// Copies only the keys present here. The destination is cast with as, so it must be a
	/// PreferredWidthAttributes.
	/// </summary>
	internal override void CopyPropertiesTo(FormatBase destination)
	{
		PreferredWidthAttributes destinationAttributes = destination as PreferredWidthAttributes;
		if (HasKey(WidthKey))
			destinationAttributes.Width = this.Width;
		if (HasKey(WidthTypeKey))
			destinationAttributes.WidthType = this.WidthType;
	}

	#region Width (float)
	internal float Width
	{
		get
		{
			return (float)this[WidthKey];

		}
		set
		{
			this[WidthKey] = value;

		}
	}
	#endregion

	# region WidthType (FtsWidth)
	internal FtsWidth WidthType
	{
		get
		{
			FtsWidth unit = (FtsWidth)this[WidthTypeKey];

			// Because the test is negated, a NaN width also keeps its unit. For example,
			// Percentage with Width 0 reads Auto, and with Width 50 it stays Percentage.
			if (!(Width <= 0))
				return unit;

			//A zero or negative width given in percent or points is treated as auto.
			if (unit == FtsWidth.Percentage)
				return FtsWidth.Auto;

			if (unit == FtsWidth.Point)
				return FtsWidth.Auto;

			return unit;
		}
		set { this[WidthTypeKey] = value; }
	}

	internal FtsWidth RawWidthType
	{
		get { return (FtsWidth)this[WidthTypeKey]; }
		set { this[WidthTypeKey] = value; }
	}

	#region Initial value

	protected override object GetDefValue(int key)
	{
		switch (key)
		{
			case WidthKey:
				return (Single)0f;
			case WidthTypeKey:
				return (FtsWidth)FtsWidth.Auto;
			default:
				throw new ArgumentOutOfRangeException("key");
		}
	}

	#endregion

	# endregion

	#region Properties


	internal bool HasWidth => Width != 0.0f && WidthType != FtsWidth.Auto;

	internal float WidthInTwips
	{
		get
		{
			// Width 200 with Point gives 10, and every other adjusted unit gives 0.
			if (WidthType == FtsWidth.Point)
				return Width / 20f;
			return 0f;
		}
	}

	/// <summary>
	/// Checks the raw unit, so Point with Width 0 is true even though WidthType reads Auto.
	/// </summary>
	internal bool IsWidthInPoints => RawWidthType == FtsWidth.Point;

	#endregion
}
