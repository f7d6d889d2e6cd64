/// <summary>
/// Holds the settings of one cell format entry and decides whether two entries match. The
/// constructor starts sortIndex and parentIndex at -1 and the rest at zero, false or null. IsSameAs
/// compares the number format, font, fill, border and xf ids, and then the font and border details.
/// Two nulls count as equal and a single null counts as different. The flags, alignment,
/// protection, sortIndex and parentIndex are not compared.
/// </summary>
internal class FormatSettings
{
	#region Fields
	internal int sortIndex;
	internal bool isLocked;
	internal RecordState fontInfo;
	internal FlagPair borderInfo;
	internal int numFormat;
	internal int fontId;
	internal int fillId;
	internal int borderId;
	internal int xfIndex;
	internal int parentIndex;
	internal bool wrapText;
	internal bool isShrink;
	internal bool isHidden;
	internal bool isLinked;
	internal bool isQuotePrefix;
	internal bool isRotated;
	internal bool isIndented;
	internal SheetShape alignment;
	internal IndexRange2 protection;
	#endregion

	#region Constructors
	internal FormatSettings()
	{
		sortIndex = -1;
		isLocked = false;
		fontInfo = null;
		borderInfo = null;
		numFormat = 0;
		fontId = 0;
		fillId = 0;
		borderId = 0;
		xfIndex = 0;
		parentIndex = -1;
		isShrink = false;
		isHidden = false;
		isLinked = false;
		isQuotePrefix = false;
		isRotated = false;
		isIndented = false;
	}
	#endregion

	#region Methods
	/// <summary>
	/// other must not be null, because its fields are read without a check.
	/// </summary>
	internal bool IsSameAs(FormatSettings other)
	{
		if (numFormat != other.numFormat)
			return false;
		if (fontId != other.fontId)
			return false;
		if (fillId != other.fillId)
			return false;
		if (borderId != other.borderId)
			return false;
		if (xfIndex != other.xfIndex)
			return false;

		if (fontInfo != null)
		{
			if (other.fontInfo == null)
				return false;
			if (!fontInfo.IsSameAs(other.fontInfo))
				return false;
		}
		else if (other.fontInfo != null)
		{
			return false;
		}

		if (borderInfo != null)
		{
			if (other.borderInfo == null)
				return false;
			return borderInfo.Matches(other.borderInfo);
		}
		return other.borderInfo == null;
	}
	#endregion
}
