/// <summary>
/// Wraps one color set kind, chosen by which single-argument constructor is called, leaving the
/// other two slots null; the getters return the offset set, plain set and variant as first, second
/// and third parts.
/// </summary>
internal class ColorSetChoice
	{
		 private readonly ColorSetVariant variant;

		 private readonly ColorSet colorSet;

		 private readonly OffsetColorSet offsetColorSet;

		internal ColorSetChoice(OffsetColorSet offsetColorSet)
			: this(offsetColorSet, null, null)
		{
		}

		internal ColorSetChoice(ColorSet colorSet)
			: this(null, colorSet, null)
		{
		}

		internal ColorSetChoice(ColorSetVariant variant)
			: this(null, null, variant)
		{
		}

		/// <summary>
		/// Unlike the single-argument constructors, this one lets more than one slot be non-null,
		/// so callers should check each part.
		/// </summary>
		internal ColorSetChoice(OffsetColorSet offsetColorSet, ColorSet colorSet, ColorSetVariant variant)
		{
			this.offsetColorSet = offsetColorSet;
			this.colorSet = colorSet;
			this.variant = variant;
		}

		internal OffsetColorSet GetFirstPart()
		{
			return offsetColorSet;
		}

		internal ColorSet GetSecondPart()
		{
			return colorSet;
		}

		internal ColorSetVariant GetThirdPart()
		{
			return variant;
		}
	}
