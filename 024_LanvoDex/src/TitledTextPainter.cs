/*
 * Writes one PDF object inside a rectangle, drawing either a text string or a marker described by
 * a NodeStyle. In marker mode the constructor reads the value as underscore-separated parts and
 * turns them into a NodeStyle. Any parse failure is ignored, and parts that were not read stay
 * zero. Write optionally hands encoding to the current compliance provider. It then takes either
 * the text branch or the marker branch, depending on the mode fixed at construction.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class TitledTextPainter : PdfObjectBase
{
    private RectangleF bounds;
    private bool usesMarkers;
    private string text;
    private NodeStyle marker;

    internal TitledTextPainter(DocumentContext2 context, RectangleF area, string value, bool markers)
        : base(context)
    {
        this.bounds = area;
        // Example "3_1.5_2" gives result 3, result2 1.5 and result3 2, so the NodeStyle is (3,
        // (1.5, 2)). Example "7_x" sets result to 7, then float.Parse throws, leaving the point at
        // (0, 0). A value with fewer than three parts throws IndexOutOfRangeException, which is
        // also caught.
        int result = 0;
        float result2 = 0.0f;
        float result3 = 0.0f;
        if (markers)
        {
            string[] array = value.Split(new char[1] { '_' });
            try
            {
                result = int.Parse(array[0]);
                result2 = float.Parse(array[1]);
                result3 = float.Parse(array[2]);
            }
            catch
            {
            }
            this.marker = new NodeStyle(result, new PointF(result2, result3));
        }
        // The raw value is kept even in marker mode, including the underscores.
        this.text = value;
        this.usesMarkers = markers;
    }

    public override void Write(PdfWriter2 writer)
    {
        int num = 8;
        writer.BeginObject(this);
        writer.WriteSeparator();
        // When a compliance provider is current, it is attached to this object and set as the
        // writer's Encoder. The cast requires the writer to be a PdfContentWriter, or it throws
        // InvalidCastException.
        if (ComplianceProvider.GetCurrent() != null)
        {
            ComplianceProvider.GetCurrent().Attach(this);
            ((PdfContentWriter)writer).Encoder = ComplianceProvider.GetCurrent();
        }
        writer.WriteAscii(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num));
        writer.WriteAscii(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num));
        writer.WriteRectangle(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num), this.bounds);
        if (!ComplianceProvider.GetSettings().IsEnabled())
        {
            writer.WriteNamedText(PdfNamedAction.DecodeString("\b\u000b", num), PdfNamedAction.DecodeString("\u0015\u0007\u0014\u0001\r\u0011\u0019\u0003\u0003\u0012\f\u0015", num));
        }
        // In text mode the text goes through WriteEncodedText, so the Encoder set above applies to
        // it. In marker mode, a marker set to null through the Marker setter leaves only the
        // trailing carriage return.
        if (!this.usesMarkers)
        {
            writer.WriteAscii(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num));
            writer.WriteSeparator();
            writer.WriteAscii(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num));
            writer.WriteAscii(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num));
            writer.WriteEncodedText(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num), this.text);
            writer.WriteCarriageReturn();
        }
        else if (this.marker != null)
        {
            writer.WriteAscii(PdfNamedAction.DecodeString("\u0010\u0012\u0001\b\u0015\u0011", num));
            this.marker.Write((PdfContentWriter)writer);
        }
        writer.WriteCarriageReturn();
        writer.EndObject();
    }

    /// <summary>
    /// Replacing the marker does not change Text or UsesMarkers.
    /// </summary>
    internal NodeStyle Marker
    {
        get
        {
            return this.marker;
        }
        set
        {
            this.marker = value;
        }
    }

    /// <summary>
    /// Setting Text does not parse it again, so in marker mode the marker keeps the values parsed
    /// in the constructor.
    /// </summary>
    internal string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    /// <summary>
    /// UsesMarkers is read-only, so the mode chosen at construction cannot change.
    /// </summary>
    internal bool UsesMarkers
    {
        get
        {
            return this.usesMarkers;
        }
    }
}
