/// <summary>
/// Cell kind and flag properties
/// </summary>
internal class StyleFlags
{
    /// <summary>
	/// Holds a reference to the associated owner.
	/// </summary>
	private Worksheet3 m_Font;

	/// <summary>
	/// Holds the kind.
	/// </summary>
	private CellKind3 m_alignment;

	/// <summary>
	/// Holds other attributes
	/// </summary>
	internal int flags;

    /// <summary>
    /// Description text.
    /// </summary>
    internal string description = null;

	/// <summary>
	/// Initializes the object.
	/// </summary>
	/// <param name="font">associated owner</param>
	internal StyleFlags(Worksheet3 font)
	{
		this.m_Font = font;
		m_alignment = CellKind3.Normal;
		flags = 0x24;
	}

	/// <summary>
	/// copies the old format instance into this object
	/// </summary>
	/// <param name="source"></param>
	internal void CopyFrom(StyleFlags source)
	{
		m_alignment = source.m_alignment;
		flags = source.flags;
	}

	/// <summary>
	/// Returns certain bits from <see cref="flags" />.
	/// </summary>
	/// <param name="mask">The apply mask to use</param>
	/// <returns></returns>
	internal bool HasFlag(int mask)
	{
		return ((flags & mask) != 0);
	}

	/// <summary>
	/// Set certain bits in <see cref="flags" />
	/// </summary>
	/// <param name="fSet">Value to set</param>
	/// <param name="mask">Bitmask to set</param>
	internal void SetFlag(bool fSet, int mask)
	{
		flags &= (ushort)~mask;
		flags |= (ushort)(fSet ? mask : 0);
	}

	/// <summary>
	/// Sets the kind.
	/// </summary>
	internal void SetKind(CellKind3 format)
	{
		this.m_Font.eow = false;

		m_alignment = format;
	}

	/// <summary>
	/// Gets or sets the kind.
	/// </summary>
	internal CellKind3 Kind
	{
		get
		{
			return m_alignment;
		}
		set
		{
			this.m_Font.eow = false;
			m_alignment = value;

			if (IsDefaultKind)
				this.m_Font.emz.kah(false, 0x1F0);
			else
				this.m_Font.emz.kah(true, 0x3F0);

			if (IsBasicKind)
				flags |= 4;
		}
	}

	/// <summary>
	/// true if the kind lies in the extended range.
	/// </summary>
	internal bool IsExtendedKind
	{
		get
		{
			return m_alignment >= (CellKind3)12 && m_alignment <= (CellKind3)21;
		}
	}

	/// <summary>
	/// true if the kind lies in the basic range.
	/// </summary>
	internal bool IsBasicKind
	{
		get
		{
			return m_alignment >= (CellKind3)2 && m_alignment <= (CellKind3)11;
		}
	}

	/// <summary>
	/// true if the kind is the default one.
	/// </summary>
	internal bool IsDefaultKind
	{
		get
		{
			return m_alignment == CellKind3.Normal;
		}
	}
}
