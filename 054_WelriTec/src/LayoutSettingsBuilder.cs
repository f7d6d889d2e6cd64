/*
 * Turns four layout choices held in the builder into a new spr䠉 tied to a font provider,
 * converting the two enum settings by position. BuildFromDocument only picks the document's
 * FontProvider and defers to BuildLayout, so each call builds a fresh spr䠉 from the current
 * settings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using WelriTec;

internal class LayoutSettingsBuilder
{
    internal spr䠉 BuildFromDocument(Document document)
    {
        return this.BuildLayout(document.FontProvider);
    }

    internal spr䠉 BuildLayout(spr䢼 fontProvider)
    {
        var resource = new spr䠉(fontProvider);

        // Both conversions throw ArgumentOutOfRangeException for any enum value past the third,
        // before any later setting is applied.
        resource.ᜀ(ToAlignment(this.get_AlignmentMode()));
        resource.ᜀ(ToLineBreak(this.get_LineBreakMode()));
        // The two boolean settings are told apart only by method name, ᜁ versus ᜀ, because their
        // argument types match, so swapping the names would swap the settings.
        resource.ᜁ(this.get_AllowHyphenation());
        resource.ᜀ(this.get_TrimLeadingSpace());
        return resource;
    }

    /// <summary>
    /// Maps Value0, Value1 and Value2 to spr䠈 0, 1 and 2, and any new ViewKind2 member needs its
    /// own case here.
    /// </summary>
    private static spr䠈 ToAlignment(ViewKind2 value)
    {
        switch (value)
        {
            case ViewKind2.Value0:
                return (spr䠈)0;
            case ViewKind2.Value1:
                return (spr䠈)1;
            case ViewKind2.Value2:
                return (spr䠈)2;
        }
        throw new ArgumentOutOfRangeException("value");
    }

    private static spr䠅 ToLineBreak(WidthKind value)
    {
        switch (value)
        {
            case WidthKind.Value0:
                return (spr䠅)0;
            case WidthKind.Value1:
                return (spr䠅)1;
            case WidthKind.Value2:
                return (spr䠅)2;
        }
        throw new ArgumentOutOfRangeException("value");
    }

    public ViewKind2 get_AlignmentMode()
    {
        return this.alignmentMode;
    }

    public void set_AlignmentMode(ViewKind2 value)
    {
        this.alignmentMode = value;
    }

    public WidthKind get_LineBreakMode()
    {
        return this.lineBreakMode;
    }

    public void set_LineBreakMode(WidthKind value)
    {
        this.lineBreakMode = value;
    }

    public bool get_AllowHyphenation()
    {
        return this.allowHyphenation;
    }

    public void set_AllowHyphenation(bool value)
    {
        this.allowHyphenation = value;
    }

    public bool get_TrimLeadingSpace()
    {
        return this.trimLeadingSpace;
    }

    public void set_TrimLeadingSpace(bool value)
    {
        this.trimLeadingSpace = value;
    }

    private WidthKind lineBreakMode;

    private ViewKind2 alignmentMode;

    private bool allowHyphenation = true;

    private bool trimLeadingSpace = true;
}
