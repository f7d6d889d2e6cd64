/*
 * For one source and one property, collects that property's values from each style that
 * source.ka() returns, then from source.jb(). Dispose drops both references.
 */
using System;
using System.Diagnostics;
using Spire.Windows.Styles;
using System.Windows;
using Spire.Windows;

[DebuggerStepThrough]
internal class StyleResolver : StyleResolverBase
{
	private BordersCopier source;
	private Spire.Windows.Styles.StyleInfoProperty property;

	public override void Dispose()
	{
		this.source = null;
		this.property = null;
		base.Dispose();
	}

	public Spire.Windows.Styles.StyleInfoProperty Property()
	{
		return this.property;
	}
	public BordersCopier Source()
	{
		return this.source;
	}


	public StyleResolver(BordersCopier source, Spire.Windows.Styles.StyleInfoProperty property)
	{
		this.source = source;
		this.property = property;
	}

	public override IStyleNode[] GetMatchingStyles(IStyleNode node)
	{
		IStyleNode[] parentStyles = null;
		if (this.source.ka() != null)
		{
			parentStyles = this.source.ka().GetMatchingStyles(this.source);
		}
		if (parentStyles == null)
		{
			parentStyles = new IStyleNode[0];
		}
		// There is one slot for each returned style plus one for jb(). Every element is cast to
		// BordersCopier, so any other IStyleNode type throws.
		BordersCopier[] matches = new BordersCopier[parentStyles.Length + 1];
		int num = 0;
		for (int i = 0; i < parentStyles.Length; i++)
		{
			BordersCopier parentStyle = (BordersCopier)parentStyles[i];
			if (parentStyle.HasProperty(this.property))
			{
				matches[num++] = (BordersCopier)parentStyle.GetPropertyValue(this.property);
			}
		}
		BordersCopier ownStyle = this.source.jb();
		if (ownStyle != null && ownStyle.HasProperty(this.property))
		{
			matches[num++] = (BordersCopier)ownStyle.GetPropertyValue(this.property);
		}
		// With 3 styles, 2 of them holding the property, and jb() holding it too, num is 3 of 4
		// slots, so a length-3 copy is returned. Only a full array is returned uncopied.
		if (num == matches.Length)
		{
			return matches;
		}
		BordersCopier[] result = new BordersCopier[num];
		if (num > 0)
		{
			Array.Copy(matches, 0, result, 0, num);
		}
		return result;
	}
}
