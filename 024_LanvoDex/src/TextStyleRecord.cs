/*
 * Stores a serialized text style record. Read builds a record from a ValueReader one field at a
 * time and checks two header values against fixed constants. Write emits the same fields in the
 * same order, so a record it writes is laid out in the sequence Read expects. IsVisible and
 * SetVisible treat agfh as a visibility flag, and Style decodes agfj as a set of font-style bits.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
internal partial class TextStyleRecord : SerializableRecord
{
    public TextStyleRecord()
    {
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsVisible()
    {
        // Only 0 counts as visible; any other stored value, not just the 1 that SetVisible writes,
        // reads as hidden.
        return agfh == 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVisible(bool visible)
    {
        agfh = (short)(visible ? 0 : 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FontStyle Style()
    {
        // Bits 1, 2 and 4 of agfj map to bold, italic and underline, and all other bits are
        // ignored; for example, agfj 5 gives Bold | Underline.
        FontStyle fontStyle = FontStyle.Regular;
        fontStyle |= ((agfj & 1) == 0 ? 0 : FontStyle.Bold);
        fontStyle |= ((agfj & 2) == 0 ? 0 : FontStyle.Italic);
        fontStyle |= ((agfj & 4) == 0 ? 0 : FontStyle.Underline);
        return fontStyle;
    }

    internal static TextStyleRecord Read(ValueReader reader)
    {
        TextStyleRecord obj = new TextStyleRecord
        {
            agfo = reader.aahz()
        };
        // Reading stops with NotSupportedException unless this first value equals the expected
        // constant, so no later field is read.
        if (obj.agfo != 65536)
        {
            throw new NotSupportedException(PdfNamedAction.b("ݶ\uf3dc妢\u5543㶄깜୦鐨䠪ꀬ캮읰䤲郴ꌶﰸꀺ쌼렾읰䤲郴ꌶﰸꀺ쌼렾강쌁髼！È啊䐌麎것第砒냔", 12));
        }
        obj.agfm = reader.aahz();
        obj.agfc = reader.aahz();
        obj.agfk = reader.aahz();
        // A second fixed check applies after three values have been read; a mismatch aborts
        // reading with the same exception.
        if (obj.agfk != 1594834165)
        {
            throw new NotSupportedException(PdfNamedAction.b("ݶ\uf3dc妢\u5543㶄깜୦鐨䠪ꀬ캮읰䤲郴ꌶﰸꀺ쌼렾읰䤲郴ꌶﰸꀺ쌼렾강쌁髼！È啊䐌麎것第砒냔", 12));
        }
        obj.agfe = reader.aaib();
        obj.agfn = reader.aaib();
        obj.agfd = reader.aaic();
        obj.agfl = reader.aaic();
        obj.agfq = reader.aaia();
        obj.agfs = reader.aaia();
        obj.agfp = reader.aaia();
        obj.agfr = reader.aaia();
        obj.agfj = reader.aaib();
        obj.agfi = reader.aaib();
        obj.agff = reader.aaia();
        obj.agfh = reader.aaia();
        obj.agfg = reader.aaia();
        return obj;
    }

    internal override void Write(ValueWriter writer)
    {
        // Fields are written in exactly the order Read consumes them, so reordering either method
        // breaks round-tripping.
        writer.aahs(agfo);
        writer.aahs(agfm);
        writer.aahs(agfc);
        writer.aahs(agfk);
        writer.aahu(agfe);
        writer.aahu(agfn);
        writer.aahs(agfd);
        writer.aahs(agfl);
        writer.aaht(agfq);
        writer.aaht(agfs);
        writer.aaht(agfp);
        writer.aaht(agfr);
        writer.aahu(agfj);
        writer.aahu(agfi);
        writer.aaht(agff);
        writer.aaht(agfh);
        writer.aaht(agfg);
    }
}
