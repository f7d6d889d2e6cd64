/*
 * Holds the bookmark-label property. ParseValue builds a BookmarkLabelValue from the whole token
 * list, and CreateInitial wraps BookmarkLabelValue's own initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class BookmarkLabelProperty : PropertyBase<BookmarkLabelValue>
{
    internal BookmarkLabelProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.BookmarkLabel, item, items)
	{
	}
	
	internal BookmarkLabelProperty(BookmarkLabelValue item)
		: base(PropertyType.BookmarkLabel, item)
	{
	}
	
	BookmarkLabelProperty()
	{
	}
	
	/// <summary>
	/// Every token is passed through unchanged, so any checking happens inside the
	/// BookmarkLabelValue constructor.
	/// </summary>
	internal override BookmarkLabelValue ParseValue(IList<CssToken> items)
	{
		return new BookmarkLabelValue(items);
	}
	
	protected override PropertyBase<BookmarkLabelValue> CreateDefault()
	{
		return new BookmarkLabelProperty();
	}
	
	public static BookmarkLabelProperty CreateInitial()
	{
		return new BookmarkLabelProperty(BookmarkLabelValue.CreateInitial());
	}
}
