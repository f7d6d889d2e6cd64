/*
 * Matches a page by orientation: the constructor converts the value token's text to an Orientation
 * once, and each match compares it with the page's PageOrientation().
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;

	internal partial class OrientationSelector : SelectorBase, IMatchCondition
	{
		public OrientationSelector(CssToken name, CssToken value)
			: base(name, value)
		{
			expectedOrientation = Converters.wng<Orientation>().__n5feceb66ffc86f38d952786c(value.yjn());
		}

		public override bool __n5feceb66ffc86f38d952786c(PageSetup page)
		{
			return expectedOrientation == page.PageOrientation();
		}

	}
