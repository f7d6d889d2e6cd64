/*
 * A styleable scheme that stores its items in a non-generic ArrayList, so elements come back as
 * object. Accumulate yields an ArgbColor through a resolver and a modifier.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal interface IColorScheme : IStyleable
{
    [System.Runtime.CompilerServices.SpecialName]
    ArrayList GetItems();

    [System.Runtime.CompilerServices.SpecialName]
    void SetItems(ArrayList items);

    ArgbColor Accumulate(IThemeResolver resolver, ColorModifier modifier);

    IColorScheme Clone();
}
