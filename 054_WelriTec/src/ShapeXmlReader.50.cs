/*
 * Copies paragraph formatting from the attributes of an XmlReader's current element into a
 * ParagraphFormat: indents, horizontal alignment and shading. Each reader method reads attributes
 * only, without moving the reader, so a caller can run them on one element in any order. A missing
 * attribute leaves the matching format property untouched, which keeps values already set on the
 * format. The only shared state is the static alignmentValues table, which ReadAlignment fills on
 * its first call and every later call reuses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Maps each alignment attribute value to a case index in ReadAlignment's switch; null until
    /// ReadAlignment first finds an alignment attribute.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> alignmentValues;

    /// <summary>
    /// Pairs of calls target the same property: a later present attribute overwrites an earlier
    /// one, so a negated value from the fourth read replaces a FirstLineIndent set by the third.
    /// </summary>
    private void ReadIndents(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        // With no attributes there is nothing to read, so every read below is skipped.
        if (reader.AttributeCount == 0)
        {
            return;
        }
        float value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        // float.MaxValue is the sentinel for an absent attribute; any other value, including zero,
        // is assigned.
        if (value != float.MaxValue)
        {
            format.LeftIndent = value;
        }
        value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        if (value != float.MaxValue)
        {
            format.RightIndent = value;
        }
        value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        if (value != float.MaxValue)
        {
            format.FirstLineIndent = value;
        }
        value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        if (value != float.MaxValue)
        {
            // Stored negated, so a value of 18 becomes FirstLineIndent -18; this runs after the
            // plain first-line read and wins if both attributes exist.
            format.FirstLineIndent = -value;
        }
        value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        if (value != float.MaxValue)
        {
            // Rescaled before storing: a returned value of 10 gives 10 * 20 / 100 = 2.
            format.LeftIndentChars = value * 20f / 100f;
        }
        value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        if (value != float.MaxValue)
        {
            format.RightIndentChars = value * 20f / 100f;
        }
        value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        if (value != float.MaxValue)
        {
            format.FirstLineIndentChars = value * 20f / 100f;
        }
        value = this.ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 15), Spire.CompoundFile.Doc.ClipboardData.b("", 15));
        if (value != float.MaxValue)
        {
            // Negated like FirstLineIndent above: a returned value of 10 stores -2.
            format.FirstLineIndentChars = -(value * 20f / 100f);
        }
    }

    private void ReadAlignment(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        string val = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 3), Spire.CompoundFile.Doc.ClipboardData.b("", 3));
        // An absent alignment attribute leaves HorizontalAlignment as it was, unlike an unknown
        // value, which falls through to the default below.
        if (val == null)
        {
            return;
        }
        // Built once and cached in the static field, so later calls reuse it without allocating.
        if (alignmentValues == null)
        {
            System.Collections.Generic.Dictionary<string, int> values = new System.Collections.Generic.Dictionary<string, int>(7);
            values.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 0);
            values.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 1);
            values.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 2);
            values.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 3);
            values.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 4);
            values.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 5);
            values.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 3), 6);
            alignmentValues = values;
        }
        int index;
        // The index picks a switch case; each matched case returns, so only an unknown value
        // reaches the default after the switch.
        if (alignmentValues.TryGetValue(val, out index))
        {
            switch (index)
            {
                case 0:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
                    return;
                case 1:
                    // Case 1 is mirrored for bidirectional paragraphs: Right normally, Left when
                    // IsBidi is set.
                    if (!format.IsBidi)
                    {
                        format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
                    }
                    else
                    {
                        format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Left;
                    }
                    return;
                case 2:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Justify;
                    return;
                case 3:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Distribute;
                    return;
                case 4:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.LowKashida;
                    return;
                case 5:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.HightKashida;
                    return;
                case 6:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.MediumKashida;
                    return;
            }
        }
        // Default for an unrecognised value follows text direction: Left for left-to-right
        // paragraphs, Right for bidirectional ones.
        if (!format.IsBidi)
        {
            format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Left;
        }
        else
        {
            format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
        }
    }

    private void ReadShading(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        string val = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        // Each of the three shading attributes is applied only when present; a matching special
        // value stores Color.Empty, and any other value goes through ParseColor2.
        if (val != null)
        {
            if (val == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
            {
                format.BackColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.ForeColor = this.ParseColor2(val);
            }
        }
        val = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        if (val != null)
        {
            if (val == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
            {
                format.ForeColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.BackColor = this.ParseColor2(val);
            }
        }
        // The last attribute sets the shading texture through ParseTextureStyle and does not touch
        // either colour.
        val = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        if (val != null)
        {
            format.TextureStyle = this.ParseTextureStyle(val);
        }
    }
}
