/*
 * Models bookmark-level with a ColumnWidthValue: ParseValue reads one value through a
 * CssTokenReader bound to the name token and the value tokens, and CreateDefault uses
 * DefaultBookmarkLevel.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BookmarkLevelProperty : CssProperty<ColumnWidthValue>
{
	internal BookmarkLevelProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> valueTokens)
		: base(PropertyType.BookmarkLevel, nameToken, valueTokens)
	{
	}

	internal BookmarkLevelProperty(ColumnWidthValue value)
		: base(PropertyType.BookmarkLevel, value)
	{
	}

	private BookmarkLevelProperty()
	{
	}

	internal override ColumnWidthValue ParseValue(System.Collections.Generic.IList<ComponentValue2> tokens)
	{
		// Only the value returned by ReadValue is kept; the reader is not used afterwards.
		var dl = new CssTokenReader(GetNameToken(), tokens);
		return new ColumnWidthValue(dl.ReadValue());
	}

	protected override CssProperty<ColumnWidthValue> CreateEmpty()
	{
		return new BookmarkLevelProperty();
	}

	public static BookmarkLevelProperty CreateDefault()
	{
		return new BookmarkLevelProperty(ColumnWidthValue.DefaultBookmarkLevel());
	}
}
