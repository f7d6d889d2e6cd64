/*
 * Represents target-new as a CssStructValue over Model.TargetNew, so parsing happens in the base
 * class. The default is TargetNew.Window, and CreateInstance returns a blank instance.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class TargetNewProperty : CssStructValue<Model.TargetNew>
{
	internal TargetNewProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.TargetNew, token, tokens)
	{
	}

	internal TargetNewProperty(Model.TargetNew value)
		: base(Model.PropertyType.TargetNew, value)
	{
	}

	private TargetNewProperty()
	{
	}

	protected override CssPropertyValue<StructValue<Model.TargetNew>> CreateInstance()
	{
		return new TargetNewProperty();
	}

	public static TargetNewProperty CreateDefault()
	{
		return new TargetNewProperty(Model.TargetNew.Window);
	}
}
