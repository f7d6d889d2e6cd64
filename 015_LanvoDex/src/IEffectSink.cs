/*
 * Reports a DmlEffectOrder and exports a PngImage. The alias pins FileFormat to the Paper.Base
 * type.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal interface IEffectSink
{
    [System.Runtime.CompilerServices.SpecialName]
    DmlEffectOrder EffectOrder();

    void Export(PngImage image, FileFormat format, ColorModifier modifier);
}
