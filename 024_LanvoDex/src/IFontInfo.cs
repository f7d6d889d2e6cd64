/*
 * Describes a font to callers: its name, glyph keys, a count, vertical metrics as doubles, bounds
 * as AffineMatrix values, flags, width and height, kerning, and a Hashtable of extra properties.
 * Parent returns another IFontInfo, so fonts can form a chain. GetGlyph is the only member that
 * takes an argument, an int index.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using LanvoDex.General.Render.ViewLayer.Entities;

internal interface IFontInfo
{
    [SpecialName]
    IFontInfo Parent();

    [SpecialName]
    string Name();

    [SpecialName]
    FontTagKey[] Glyphs();

    [SpecialName]
    int Count();

    [SpecialName]
    RenderColor Encoding();

    [SpecialName]
    double Ascent();

    [SpecialName]
    bool IsBold();

    [SpecialName]
    Hashtable Properties();

    [SpecialName]
    double Descent();

    [SpecialName]
    double LineGap();

    [SpecialName]
    AffineMatrix MinBounds();

    [SpecialName]
    AffineMatrix MaxBounds();

    [SpecialName]
    LanvoDex.General.Render.ViewLayer.Entities.FontFlags Flags();

    [SpecialName]
    double Width();

    [SpecialName]
    double Height();

    [SpecialName]
    spr9477 Kerning();

    spr7408 GetGlyph(int index);
}
