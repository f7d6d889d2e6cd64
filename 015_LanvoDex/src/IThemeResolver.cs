/*
 * Resolves theme fonts to names and theme colors to schemes, and maps integer indexes to effects
 * or outline styles.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal interface IThemeResolver
{
    string ResolveFont(ThemeFont font);

    IColorScheme ResolveColor(ThemeColor color);

    EffectBase ResolveEffect(int index);

    EffectBase ResolveScheme(int index);

    OutlineStyle2 ResolveIndex(int index);
}
