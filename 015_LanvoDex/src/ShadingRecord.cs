/*
 * Stores a foreground color, a background color and a pattern, read and written in that order.
 * Each color goes through ban.ᜉ, and the pattern is stored as an unsigned 16-bit value. IsAuto and
 * IsNil each test for one fixed combination of accessor values.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc;

internal class ShadingRecord : ct
{
    /// <summary>
    /// Both colors start as new ban instances, so the getters return non-null until a setter
    /// replaces them.
    /// </summary>
    private ban foreColor = new ban();

    private ban backColor = new ban();

    private Structures.Ipat pattern;

    internal ban GetForeColor()
    {
        return foreColor;
    }

    internal void SetForeColor(ban value)
    {
        foreColor = value;
    }

    internal ban GetBackColor()
    {
        return backColor;
    }

    internal void SetBackColor(ban value)
    {
        backColor = value;
    }

    internal Structures.Ipat GetPattern()
    {
        return pattern;
    }

    internal void SetPattern(Structures.Ipat value)
    {
        pattern = value;
    }

    // Methods
    internal bool IsAuto()
    {
        // True only when ᜂ, ᜀ and ᜁ are 0 and ᜃ is 255 on both colors, and the pattern is
        // ipatAuto.
        return (GetForeColor().ᜂ() == 0) && (GetForeColor().ᜀ() == 0) && (GetForeColor().ᜁ() == 0) && (GetForeColor().ᜃ() == 255)
        && (GetBackColor().ᜂ() == 0) && (GetBackColor().ᜀ() == 0) && (GetBackColor().ᜁ() == 0) && (GetBackColor().ᜃ() == 255)
        && (GetPattern() == Structures.Ipat.ipatAuto);
    }

    internal bool IsNil()
    {
        // Like IsAuto, but every accessor must be 255; both checks also require ipatAuto, so at
        // most one of them can be true.
        return (GetForeColor().ᜂ() == 255) && (GetForeColor().ᜀ() == 255) && (GetForeColor().ᜁ() == 255) && (GetForeColor().ᜃ() == 255)
        && (GetBackColor().ᜂ() == 255) && (GetBackColor().ᜀ() == 255) && (GetBackColor().ᜁ() == 255) && (GetBackColor().ᜃ() == 255)
        && (GetPattern() == Structures.Ipat.ipatAuto);
    }

    protected override void ᜀ(BinaryReader reader)
    {
        GetForeColor().ᜉ(reader);
        GetBackColor().ᜉ(reader);
        // The cast does not check the value against Ipat's members.
        SetPattern(((Structures.Ipat)reader.ReadUInt16()));
    }

    protected override void ᜀ(BinaryWriter writer)
    {
        GetForeColor().ᜉ(writer);
        GetBackColor().ᜉ(writer);
        writer.Write(((UInt16)GetPattern()));
    }
}
