/// <summary>
/// Carries text and number-format settings for a label or cell as public fields. CopyFrom copies
/// fourteen of them and, for a null source, clears those same fourteen; Level and Order are left
/// alone in both cases. Matches compares only three traits: whether Format is set, IsBold, and
/// whether both Prefix and Suffix are set.
/// </summary>
internal class StyleInfo
{
	public string FontName;
	public string FontFamily;
	public string Alignment;
	public bool IsBold;
	public string Format;
	public string Prefix;
	public string Suffix;
	public string Separator;
	public string Label;
	public string Unit;
	public string Tag;
	public string Caption;
	public string Note;
	public string Description;
	public int Level;
	public int Order;
	
	public StyleInfo()
	{
	}
	
	public StyleInfo(StyleInfo source)
	{
		CopyFrom(source);
	}
	
	public virtual void CopyFrom(StyleInfo source)
	{
		if (source == null)
		{
			Caption = null;
			Note = null;
			Description = null;
			Format = null;
			Prefix = null;
			Suffix = null;
			Separator = null;
			Label = null;
			IsBold = false;
			Unit = null;
			Tag = null;
			FontName = null;
			FontFamily = null;
			Alignment = null;
			return;
		}
		FontName = source.FontName;
		FontFamily = source.FontFamily;
		Alignment = source.Alignment;
		Format = source.Format;
		Prefix = source.Prefix;
		Suffix = source.Suffix;
		Separator = source.Separator;
		Label = source.Label;
		Unit = source.Unit;
		Tag = source.Tag;
		IsBold = source.IsBold;
		Caption = source.Caption;
		Note = source.Note;
		Description = source.Description;
	}
	
	/// <summary>
	/// Two nulls match; one null never does.
	/// </summary>
	public static bool Matches(StyleInfo first, StyleInfo second)
	{
		if (first == null)
		{
			return second == null;
		}
		if (second == null)
		{
			return false;
		}
		// Only presence is compared, so Format "0.00" and "#" still pass this test.
		if ((first.Format == null) != (second.Format == null))
		{
			return false;
		}
		if (first.IsBold != second.IsBold)
		{
			return false;
		}
		// A Prefix without a Suffix counts the same as neither being set.
		bool firstHasSuffix = first.Prefix != null && first.Suffix != null;
		bool secondHasSuffix = second.Prefix != null && second.Suffix != null;
		return firstHasSuffix == secondHasSuffix;
	}
}
