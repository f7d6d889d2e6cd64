/*
 * Writes settings from the sheet context as XML through an XmlTextWriter. The first method reads
 * one settings object and writes three sibling elements from its flags and numbers. It then calls
 * the header/footer writer and a further extras writer, so their output follows in that order. The
 * header/footer writer builds six texts from three sections each, normalizes every section through
 * the prefix helper and emits child elements through the element helper. The last method writes a
 * single element whose attribute is either a computed span or a fixed fallback.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;

internal partial class SheetXmlWriter8
{
    private void WritePageSetup(XmlTextWriter A_0)
    {
        // This one object supplies all three elements. Most attributes below are written only when
        // a flag is set or a value differs from the constant it is compared with, so default
        // settings add nothing to the output.
        PageMargins2 pageSetup = this.sheetContext.juh();
        // The first element carries only optional flag attributes, and with all four flags false
        // it is written with no attributes.
        A_0.WriteStartElement(RecordTableEnumerator.b("", 12));
        if (pageSetup.tyk())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (pageSetup.txw())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (pageSetup.txh())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (pageSetup.txi())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        A_0.WriteEndElement();
        // The six numeric values of this element are written every time, each through the same
        // string conversion.
        A_0.WriteStartElement(RecordTableEnumerator.b("", 12));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.txu()));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.txx()));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.txj()));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.tya()));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.txr()));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.txq()));
        A_0.WriteEndElement();
        A_0.WriteStartElement(RecordTableEnumerator.b("", 12));
        if (pageSetup.txg())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        // The comparisons in this element skip the attribute when the value equals 1 here, 2 for
        // the position, 1 for each of the two counts, 0 for the integer cast, 1 for the style cast
        // and 100 for the last number.
        if (pageSetup.tyj() != (AlignmentKind)1)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.GetAlignmentName(pageSetup.tyj()));
        }
        if (pageSetup.txm())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (pageSetup.txf() != (Alignment6)2)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.GetPositionName(pageSetup.txf()));
        }
        // The value and its companion fixed attribute are written together, and only when this
        // flag is false.
        if (!pageSetup.tym())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.tyb()));
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (pageSetup.tyc() != 1)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.tyc()));
        }
        if (pageSetup.tyd() != 1)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.tyd()));
        }
        // A positive value is written twice under two attribute names unless twi is set; zero or a
        // negative value writes neither attribute.
        if (pageSetup.tyq() > 0 && !pageSetup.twi)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.tyq()));
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.tyq()));
        }
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToDisplayName(pageSetup.tyi()));
        // The enum is compared through its integer value, and 0 omits the attribute.
        if ((int)pageSetup.tye() != 0)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToDisplayName(pageSetup.tye()));
        }
        if (pageSetup.twz() != (BorderStyle3)1)
        {
            // This value is written as its underlying integer rather than through a display-name
            // conversion like the neighbouring enums.
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString((int)pageSetup.twz()));
        }
        if (pageSetup.tyl() != 100)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(pageSetup.tyl()));
        }
        // A null target omits the attribute, and any non-null string is written as it is.
        string text = this.afby.ChartTarget;
        if (text != null)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), text);
        }
        // Every attribute of this element must be written before this call, because the two calls
        // after it start new elements after this one.
        A_0.WriteEndElement();
        this.WriteHeaderFooter(A_0);
        this.WritePageSetupExtras(A_0);
    }

    private void WriteHeaderFooter(XmlTextWriter A_0)
    {
        PageMargins2 pageSetup = this.sheetContext.juh();
        // Each text joins sections 0, 1 and 2 of one accessor, and every section passes through
        // EnsureSectionPrefix, so a null section contributes an empty string.
        string text = this.EnsureSectionPrefix(pageSetup.twx(0), 0) + this.EnsureSectionPrefix(pageSetup.twx(1), 1) + this.EnsureSectionPrefix(pageSetup.twx(2), 2);
        string text2 = this.EnsureSectionPrefix(pageSetup.tyk(0), 0) + this.EnsureSectionPrefix(pageSetup.tyk(1), 1) + this.EnsureSectionPrefix(pageSetup.tyk(2), 2);
        string text3 = this.EnsureSectionPrefix(pageSetup.txj(0), 0) + this.EnsureSectionPrefix(pageSetup.txj(1), 1) + this.EnsureSectionPrefix(pageSetup.txj(2), 2);
        string text4 = this.EnsureSectionPrefix(pageSetup.twz(0), 0) + this.EnsureSectionPrefix(pageSetup.twz(1), 1) + this.EnsureSectionPrefix(pageSetup.twz(2), 2);
        string text5 = this.EnsureSectionPrefix(pageSetup.txg(0), 0) + this.EnsureSectionPrefix(pageSetup.txg(1), 1) + this.EnsureSectionPrefix(pageSetup.txg(2), 2);
        string text6 = this.EnsureSectionPrefix(pageSetup.tyt(0), 0) + this.EnsureSectionPrefix(pageSetup.tyt(1), 1) + this.EnsureSectionPrefix(pageSetup.tyt(2), 2);
        // The container element is written only if at least one of the six texts is non-empty.
        if (text.Length > 0 || text2.Length > 0 || text3.Length > 0 || text4.Length > 0 || text5.Length > 0 || text6.Length > 0)
        {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 9));
            // Flag attributes must precede the first child element. If they came after a child was
            // started, XmlTextWriter would attach them to that child, and after text content it
            // would throw.
            if (pageSetup.tyv())
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
            }
            if (pageSetup.tyw())
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
            }
            // These two attributes are written when their flags are false, the reverse of the two
            // checks above.
            if (!pageSetup.tyx())
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
            }
            if (!pageSetup.twy())
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
            }
            // Children follow a fixed order: text5, text6, text3, text4, text, then text2, which
            // differs from the order the texts were built; only non-empty texts produce an
            // element.
            if (text5.Length > 0)
            {
                this.WriteHeaderFooterElement(A_0, RecordTableEnumerator.b("", 9), text5);
            }
            if (text6.Length > 0)
            {
                this.WriteHeaderFooterElement(A_0, RecordTableEnumerator.b("", 9), text6);
            }
            if (text3.Length > 0)
            {
                this.WriteHeaderFooterElement(A_0, RecordTableEnumerator.b("", 9), text3);
            }
            if (text4.Length > 0)
            {
                this.WriteHeaderFooterElement(A_0, RecordTableEnumerator.b("", 9), text4);
            }
            if (text.Length > 0)
            {
                this.WriteHeaderFooterElement(A_0, RecordTableEnumerator.b("", 9), text);
            }
            if (text2.Length > 0)
            {
                this.WriteHeaderFooterElement(A_0, RecordTableEnumerator.b("", 9), text2);
            }
            A_0.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns null unchanged and cuts any longer string to its first 255 characters, so a
    /// 300-character string loses its last 45.
    /// </summary>
    private static string LimitLength(string A_0)
    {
        if (A_0 != null && A_0.Length > 255)
        {
            A_0 = A_0.Substring(0, 255);
        }
        return A_0;
    }

    /// <summary>
    /// A_1 selects section 0, 1 or 2, and a null text yields an empty string for any A_1.
    /// </summary>
    private string EnsureSectionPrefix(string A_0, int A_1)
    {
        string result;
        if (A_0 == null)
        {
            result = "";
        }
        else
        {
            switch (A_1)
            {
                case 0:
                    {
                        // The search runs on an upper-cased copy, but the returned string keeps
                        // the text's original case with the marker prepended only when the search
                        // fails.
                        if (A_0.ToUpper().IndexOf(RecordTableEnumerator.b("", 11)) == -1)
                        {
                            A_0 = RecordTableEnumerator.b("", 11) + A_0;
                        }
                        result = A_0;
                        return result;
                    }
                case 1:
                    {
                        if (A_0.ToUpper().IndexOf(RecordTableEnumerator.b("", 11)) == -1)
                        {
                            A_0 = RecordTableEnumerator.b("", 11) + A_0;
                        }
                        result = A_0;
                        return result;
                    }
                case 2:
                    {
                        if (A_0.ToUpper().IndexOf(RecordTableEnumerator.b("", 11)) == -1)
                        {
                            A_0 = RecordTableEnumerator.b("", 11) + A_0;
                        }
                        result = A_0;
                        return result;
                    }
            }
            // Any A_1 outside 0 to 2 returns the text unchanged, without the marker check.
            result = A_0;
        }
        return result;
    }

    /// <summary>
    /// Writes one element named A_1 with A_2 as its text content, which WriteString escapes for
    /// XML.
    /// </summary>
    private void WriteHeaderFooterElement(XmlTextWriter A_0, string A_1, string A_2)
    {
        A_0.WriteStartElement(A_1);
        // The extra attribute is added only when the text starts or ends with a particular string,
        // and it uses the three-argument overload with a null namespace.
        if (A_2.StartsWith(RecordTableEnumerator.b("", 9)) || A_2.EndsWith(RecordTableEnumerator.b("", 9)))
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("", 9));
        }
        A_0.WriteString(A_2);
        A_0.WriteEndElement();
    }

    private void WriteDimension(XmlTextWriter A_0)
    {
        A_0.WriteStartElement(RecordTableEnumerator.b("", 14));
        // The span is written only when both values read at index 0 are non-negative; either one
        // negative sends control to the fallback branch.
        if (this.sheetContext.jsq().aeas(0) >= 0 && this.sheetContext.jsq().aeap(0) >= 0)
        {
            // The two numbers are zero-based and get +1, so aebj() of 0 and aeap(0) of 9 put 1 and
            // 10 into the string. Each number follows the text from DateConverter.asib, and a
            // fixed separator joins the two halves.
            string value = DateConverter.asib(this.sheetContext.jsq().aeaq()) + (this.sheetContext.jsq().aebj() + 1) + RecordTableEnumerator.b("", 14) + DateConverter.asib(this.sheetContext.jsq().aeas(0)) + (this.sheetContext.jsq().aeap(0) + 1);
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 14), value);
        }
        else
        {
            // When no valid span exists, a fixed value is written so the element still has its
            // attribute.
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        }
        A_0.WriteEndElement();
    }
}
