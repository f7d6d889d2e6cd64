/*
 * Binds the Marks enum to the marks property type through EnumProperty, without a Parse of its
 * own. CreateDefault yields Marks.None, and CreateNew returns a blank instance from the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal   class  MarksProperty : EnumProperty<Marks>
{
	internal  MarksProperty(ComponentValue2 item, IList<ComponentValue2> items) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Marks, item, items)
	{
	}
	internal  MarksProperty(Marks value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Marks, value)
	{
	}
	private  MarksProperty()
	{
	}
	protected override   CssProperty<CssValue2<Marks>>  CreateNew()
	{
		return new MarksProperty();
	}
	public static   MarksProperty  CreateDefault
	{
		get
		{
			return new MarksProperty(Marks.None);
		}
	}
}
