/*
 * Binds the HangingPunctuation enum to its property type through EnumProperty and declares no
 * Parse of its own. The constructors accept either tokens or a ready enum value. CreateDefault
 * starts from None, and CreateNew returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal   class  HangingPunctuationProperty : EnumProperty<HangingPunctuation>
{
	internal  HangingPunctuationProperty(ComponentValue2 term, IList<ComponentValue2> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.HangingPunctuation, term, terms)
	{
	}
	internal  HangingPunctuationProperty(HangingPunctuation value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.HangingPunctuation, value)
	{
	}
	private  HangingPunctuationProperty()
	{
	}
	protected override   CssProperty<CssValue2<HangingPunctuation>>  CreateNew()
	{
		return new HangingPunctuationProperty();
	}
	public static   HangingPunctuationProperty  CreateDefault
	{
		get
		{
			return new HangingPunctuationProperty(HangingPunctuation.None);
		}
	}
}
