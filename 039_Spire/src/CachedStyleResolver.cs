/*
 * Caches the array from StyleResolver.GetMatchingStyles after the first call, ApplyStyle drops it
 * so the next call recomputes, and Dispose blanks its slots.
 */
using Spire.Windows.Styles;
using System.Windows;
using Spire.Windows;

internal class CachedStyleResolver : StyleResolver
{
	private IStyleNode[] cachedStyles;

	public CachedStyleResolver(BordersCopier source, Spire.Windows.Styles.StyleInfoProperty property) : base(source, property)
	{
	}

	public override IStyleNode[] GetMatchingStyles(IStyleNode node)
	{
		// Later calls return this same array whatever node is passed, until ApplyStyle clears it.
		if (this.cachedStyles == null)
		{
			this.cachedStyles = base.GetMatchingStyles(node);
		}
		return this.cachedStyles;
	}

	public override void ApplyStyle(BordersCopier source, Spire.Windows.Styles.StyleInfoProperty property)
	{
		this.cachedStyles = null;
	}

	public override void Dispose()
	{
		if (this.cachedStyles != null)
		{
			for (int i = 0; i < this.cachedStyles.Length; i++)
			{
				this.cachedStyles[i] = null;
			}
		}
		base.Dispose();
	}
}
