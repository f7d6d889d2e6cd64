/*
 * Any is value 0, so it is the default when none is set.
 */
namespace LanvoDex.General.Paper.Dom.Iterator
{
    internal enum AttributeFilterOptions
	{
		Any,
		All
	}
}
