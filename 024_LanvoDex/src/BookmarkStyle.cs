/*
 * Exposes a style context's bookmark properties as typed values. Each getter looks up one
 * PropertyType through the base GetProperty, supplying a new default instance, and unwraps it
 * through Header().
 */
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkStyle : StyleBase
{
	internal BookmarkStyle(StyleContext A_0)
		: base(A_0)
	{
	}

	public BookmarkLevelValue BookmarkLevel()
	{
		// This getter unwraps through Level() instead of GetValue(), so it returns the level value
		// object.
		return base.GetProperty<BookmarkLevelProperty>(PropertyType.BookmarkLevel, BookmarkLevelProperty.CreateDefault()).Header().Level();
	}

	public BookmarkState BookmarkState()
	{
		return base.GetProperty<BookmarkStateProperty>(PropertyType.BookmarkState, BookmarkStateProperty.CreateDefault()).Header().GetValue();
	}

	public ListStyleImageValue BookmarkTarget()
	{
		return base.GetProperty<BookmarkTargetProperty>(PropertyType.BookmarkTarget, BookmarkTargetProperty.CreateDefault()).Header();
	}

	public BookmarkLabelValue BookmarkLabel()
	{
		return base.GetProperty<BookmarkLabelProperty>(PropertyType.BookmarkLabel, BookmarkLabelProperty.Default()).Header();
	}
}
