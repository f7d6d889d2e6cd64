/*
 * Abstract resolver that finds which style supplies a property for a style node; subclasses
 * provide the ordered matches through GetMatchingStyles. Resolvers can be chained: ResolveStyle
 * hands the whole lookup to the parent whenever one is set, so only the top of the chain uses its
 * own matches. ResolveLocalStyle ignores the parent. ApplyStyle and RefreshStyle are empty hooks
 * for subclasses.
 */
using System;
using System.Diagnostics;
using Spire.Windows.Styles;

[DebuggerStepThrough]
internal abstract class StyleResolverBase : IDisposable
{
	private StyleResolverBase parent;

	private bool isEnabled = true;

	public abstract IStyleNode[] GetMatchingStyles(IStyleNode node);

	public StyleResolverBase GetParent()
	{
		return parent;
	}

	public void SetParent(StyleResolverBase value)
	{
		parent = value;
	}

	/// <summary>
	/// The first match that has a style sheet and the property wins, so the order of
	/// GetMatchingStyles sets the priority.
	/// </summary>
	public virtual BordersCopier ResolveStyle(IStyleNode node, StyleInfoProperty property)
	{
		if (parent != null)
		{
			return parent.ResolveStyle(node, property);
		}
		IStyleNode[] styles = GetMatchingStyles(node);
		if (styles == null)
		{
			return null;
		}
		for (int i = 0; i < styles.Length; i++)
		{
			BordersCopier style = (BordersCopier)styles[i];
			if (style != null && style.GetStyleSheet() != null && style.HasProperty(property))
			{
				return style;
			}
		}
		return null;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	public virtual void Dispose()
	{
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Unlike ResolveStyle, this does not require a style sheet and skips matches whose property
	/// value reports itself as locked.
	/// </summary>
	public virtual BordersCopier ResolveLocalStyle(IStyleNode node, StyleInfoProperty property)
	{
		if (!property.IsStyleTarget)
		{
			return null;
		}
		IStyleNode[] styles = GetMatchingStyles(node);
		if (styles == null)
		{
			return null;
		}
		for (int i = 0; i < styles.Length; i++)
		{
			BordersCopier style = (BordersCopier)styles[i];
			if (!style.HasProperty(property))
			{
				continue;
			}
			if (((IStyleNode)style.GetPropertyValue(property)).GetIsLocked())
			{
				continue;
			}
			return style;
		}
		return null;
	}

	public virtual void ApplyStyle(BordersCopier style, StyleInfoProperty property)
	{
	}

	public virtual void RefreshStyle(BordersCopier style, StyleInfoProperty property)
	{
	}
}
