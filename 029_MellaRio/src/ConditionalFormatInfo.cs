/*
 * Holds plain settings: a priority, several flags, prefix and suffix text, a title and a
 * TextContainer style; only Title wraps a field.
 */
using MellaRio.Core.Spreadsheet;

internal class ConditionalFormatInfo
{
	internal bool IsRequired;

	internal bool IsHidden;

	internal int Priority;

	internal string titleText;

	internal bool IsEnabled;

	internal bool IsReadOnly;

	internal string Prefix;

	internal string Suffix;

	internal bool IsDefault;

	internal TextContainer style;

	public string Title
	{
		get
		{
			return this.titleText;
		}
		set
		{
			this.titleText = value;
		}
	}
}
