/*
 * Reads a style's ruby properties. Each accessor passes a PropertyType and a default built by a
 * factory to the inherited jiw and unwraps the result with izn. Every accessor except RubySpan
 * then converts further with izr.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
internal class RubyStyles : CssPropertyHolder {
	internal RubyStyles(CssResolver resolver) : base(resolver)
	{
	}

	[SpecialName]
	public RubyAlign RubyAlign()
	{
		return jiw<RubyAlignValue>(PropertyType.RubyAlign, RubyAlignValue.ykt()).izn().izr();
	}

	[SpecialName]
	public RubyOverhang RubyOverhang()
	{
		return jiw<RubyOverhangValue>(PropertyType.RubyOverhang, RubyOverhangValue.izt()).izn().izr();
	}

	[SpecialName]
	public RubyPosition RubyPosition()
	{
		return jiw<RubyPositionValue>(PropertyType.RubyPosition, RubyPositionValue.ahao()).izn().izr();
	}

	[SpecialName]
	public spr3346 RubySpan()
	{
		return jiw<RubySpanValue>(PropertyType.RubySpan, RubySpanValue.adbq()).izn();
	}
}
