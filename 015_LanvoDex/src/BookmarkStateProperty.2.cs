/*
 * Wraps the BookmarkState enumeration in an EnumPropertyBase, so token parsing is inherited.
 * CreateInitial yields the Open state, and CreateDefault returns a bare instance from the private
 * empty constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class BookmarkStateProperty : EnumPropertyBase<BookmarkState>
{
    internal BookmarkStateProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.BookmarkState, item, items)
	{
	}
	
	internal BookmarkStateProperty(BookmarkState item)
		: base(PropertyType.BookmarkState, item)
	{
	}
	
	BookmarkStateProperty()
	{
	}
	
	protected override PropertyBase<StructValueNode<BookmarkState>> CreateDefault()
	{
		return new BookmarkStateProperty();
	}
	
	public static BookmarkStateProperty CreateInitial()
	{
		return new BookmarkStateProperty(BookmarkState.Open);
	}
}
