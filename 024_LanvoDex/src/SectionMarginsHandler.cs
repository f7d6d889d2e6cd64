/*
 * Stores section margin values taken from property records and writes them out as formatted
 * numbers. TryApplySprm handles one record per call and stores its operand in the field that the
 * record's operation code selects. GetHeadingPropsSprmList and WriteMarginLines then read those
 * fields, so the records must be applied first. WriteMarginLines picks its formulas by hdfname and
 * by the SectionLayoutInfo that w_doc.qem() returns, and adjusts margins by values read from that
 * object.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SectionMarginsHandler : PropertyBase2
{
    // 
    // Fields
    // 
    private SignedMeasure _topMargin;
    private TwipLength _rightMargin;
    private SignedMeasure _bottomMargin;
    private TwipLength _leftMargin;
    private TwipLength _headerDistance;
    private TwipLength _footerDistance;
    private TwipLength _gutter;

    // 
    // Methods
    // 
    internal bool TryApplySprm(PropertyReader spra)
    {
        var doValidSprm = true;
        // The operation code comes from znh on the record's anpx result and is cast to SprmEnum.
        var operation = (SprmEnum)spra.anpx().znh();
        switch (operation)
        {
            case SprmEnum.sprmSDyaTop:
                {
                    // BitConverter reads the first two operand bytes in the machine's byte order
                    // and throws if the operand is null or shorter than two bytes; because top and
                    // bottom are read signed, bytes FF FF give -1 here but 65535 for the unsigned
                    // fields below.
                    this._topMargin = new SignedMeasure(BitConverter.ToInt16(spra.anqa(), 0));
                    break;
                }
            case SprmEnum.sprmSDyaBottom:
                {
                    this._bottomMargin = new SignedMeasure(BitConverter.ToInt16(spra.anqa(), 0));
                    break;
                }
            case SprmEnum.sprmSDyaHdrTop:
                {
                    this._headerDistance = new TwipLength(BitConverter.ToUInt16(spra.anqa(), 0));
                    break;
                }
            case SprmEnum.sprmSDyaHdrBottom:
                {
                    this._footerDistance = new TwipLength(BitConverter.ToUInt16(spra.anqa(), 0));
                    break;
                }
            case SprmEnum.sprmSDxaLeft:
                {
                    this._leftMargin = new TwipLength(BitConverter.ToUInt16(spra.anqa(), 0));
                    break;
                }
            case SprmEnum.sprmSDxaRight:
                {
                    this._rightMargin = new TwipLength(BitConverter.ToUInt16(spra.anqa(), 0));
                    break;
                }
            case SprmEnum.sprmSDzaGutter:
                {
                    this._gutter = new TwipLength(BitConverter.ToUInt16(spra.anqa(), 0));
                    break;
                }
            default:
                {
                    doValidSprm = false;
                    break;
                }
        }
        return doValidSprm;
    }

    /// <summary>
    /// Lists all seven fields in declaration order (top, right, bottom, left, header distance,
    /// footer distance, gutter); a field that was never set is passed with its default value.
    /// </summary>
    public ActionInfo[] GetHeadingPropsSprmList()
    {
        var l2 = new ArrayList();
        l2.Add(new ActionInfo("", this._topMargin));
        l2.Add(new ActionInfo("", this._rightMargin));
        l2.Add(new ActionInfo("", this._bottomMargin));
        l2.Add(new ActionInfo("", this._leftMargin));
        l2.Add(new ActionInfo("", this._headerDistance));
        l2.Add(new ActionInfo("", this._footerDistance));
        l2.Add(new ActionInfo("", this._gutter));
        return ((ActionInfo[])l2.ToArray(typeof(ActionInfo)));
    }

    public ActionEntry[] GetFieldItems()
    {
        return new ActionEntry[0];
    }

    /// <summary>
    /// Writes margin values to gccHtmlWriter as ActionEntry2 items, each formatted by
    /// NumberFormatter.aluz and passed to ajmd in the order shown; w_doc must be non-null because
    /// qem is called before any check.
    /// </summary>
    internal void WriteMarginLines(PropertyWriter gccHtmlWriter, DocumentContext2 section, string hdfname, FrameSettings w_doc)
    {
        SectionLayoutInfo item = w_doc.qem();
        // A null name is treated the same as an empty one, so the comparisons below only need to
        // test against the empty string.
        if (hdfname == null || hdfname.Length == 0)
        {
            hdfname = "";
        }

        if (hdfname == "")
        {
            // The header and footer distances are written as points only when set, and a null
            // field simply skips its entry.
            if (this._headerDistance != null)
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._headerDistance.Points())));
            }
            if (this._footerDistance != null)
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._footerDistance.Points())));
            }
            if (this._rightMargin != null)
            {
                // Without layout info or an afxo result, the right margin is written unchanged.
                // Otherwise a nonzero afxn subtracts afxz/8 and afyb().ktq() from the margin, and
                // a zero afxn writes only ktq; for example, 72 points with afxz 16 and ktq 4 gives
                // 72 - 2 - 4 = 66.
                if (item == null || item.afxo() == null)
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._rightMargin.Points())));
                }
                else if ((int)item.afxn() != 0)
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._rightMargin.Points() - (float)item.afxo().afxz() / 8f - (float)item.afxo().afyb().ktq())));
                }
                else
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxo().afyb().ktq())));
                }
            }
            if (this._leftMargin == null)
            {
                return;
            }
            // Left follows the same three-way choice as right, using afxl in place of afxo.
            if (item == null || item.afxl() == null)
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._leftMargin.Points())));
                return;
            }
            if ((int)item.afxn() != 0)
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._leftMargin.Points() - (float)item.afxl().afxz() / 8f - (float)item.afxl().afyb().ktq())));
            }
            else
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxl().afyb().ktq())));
            }
        }
        else if (hdfname == "")
        {
            if (item == null)
            {
                if (this._topMargin != null)
                {
                    // With no header distance the top margin is written through anoh. With a
                    // header distance and either no qeh or at most two nhh entries, the twip
                    // difference is divided by 20, so 1440 and 720 give 36.
                    if (this._headerDistance == null)
                    {
                        gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._topMargin.anoh())));
                    }
                    else if (w_doc.qeh() == null || w_doc.qeh().nhh().Count <= 2)
                    {
                        gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((this._topMargin.anof() - this._headerDistance.Twips()) / 20f)));
                    }
                    else
                    {
                        // With more than two nhh entries, the larger of anof and the header
                        // distance gets half the gap added before dividing by 20: top 1440 with
                        // header 720 gives (1440 + 360) / 20 = 90, and the reverse gives the same.
                        // When the two are equal, neither test holds and nothing is written.
                        if (this._topMargin.anof() > this._headerDistance.Twips())
                        {
                            gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((this._topMargin.anof() + (this._topMargin.anof() - this._headerDistance.Twips()) / 2f) / 20f)));
                        }
                        if (this._headerDistance.Twips() > this._topMargin.anof())
                        {
                            gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(((float)this._headerDistance.Twips() + (this._headerDistance.Twips() - this._topMargin.anof()) / 2f) / 20f)));
                        }
                    }
                }
                // Bottom follows the top rule without the nhh count test: anof minus the footer
                // twips, divided by 20, or anoh alone when no footer distance is set.
                if (this._bottomMargin == null)
                {
                    return;
                }
                if (this._footerDistance == null)
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._bottomMargin.anoh())));
                }
                else
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((this._bottomMargin.anof() - this._footerDistance.Twips()) / 20f)));
                }
                return;
            }

            // _topMargin and _headerDistance are used here without null checks, so both must be
            // set whenever afxj is present.
            if (item.afxj() != null)
            {
                // A nonzero afxn first writes the margin less the header distance, ktq and afxz/8,
                // then ktq alone; a zero afxn first writes ktq less the header distance, then the
                // margin less ktq and afxz/8.
                if ((int)item.afxn() != 0)
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._topMargin.anoh() - this._headerDistance.Points() - (float)item.afxj().afyb().ktq() - (float)item.afxj().afxz() / 8f)));
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxj().afyb().ktq())));
                }
                else
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxj().afyb().ktq() - this._headerDistance.Points())));
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._topMargin.anoh() - (float)item.afxj().afyb().ktq() - (float)item.afxj().afxz() / 8f)));
                }
            }
            // Bottom repeats the top pair of entries using afxm, _bottomMargin and
            // _footerDistance, which must then be set.
            if (item.afxm() != null)
            {
                if ((int)item.afxn() != 0)
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._bottomMargin.anoh() - this._footerDistance.Points() - (float)item.afxm().afyb().ktq() - (float)item.afxm().afxz() / 8f)));
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxm().afyb().ktq())));
                }
                else
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxm().afyb().ktq() - this._footerDistance.Points())));
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._bottomMargin.anoh() - (float)item.afxm().afyb().ktq() - (float)item.afxm().afxz() / 8f)));
                }
            }
            // The afxn test works the other way from the first branch: a nonzero afxn writes only
            // ktq, and a zero afxn subtracts afxz/8 and ktq from the left margin, which must then
            // be set.
            if (item.afxl() != null)
            {
                if ((int)item.afxn() != 0)
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxl().afyb().ktq())));
                }
                else
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._leftMargin.Points() - (float)item.afxl().afxz() / 8f - (float)item.afxl().afyb().ktq())));
                }
            }
            // Right mirrors left, using afxo and _rightMargin; without an afxo result nothing more
            // is written.
            if (item.afxo() == null)
            {
                return;
            }
            if ((int)item.afxn() != 0)
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxo().afyb().ktq())));
            }
            else
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._rightMargin.Points() - (float)item.afxo().afxz() / 8f - (float)item.afxo().afyb().ktq())));
            }
        }
        else if (hdfname == "")
        {
            // Without layout info this branch writes nothing; otherwise it writes only the left
            // and right entries, using the same formulas as the branch above.
            if (item == null)
            {
                return;
            }
            if (item.afxl() != null)
            {
                if ((int)item.afxn() != 0)
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxl().afyb().ktq())));
                }
                else
                {
                    gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._leftMargin.Points() - (float)item.afxl().afxz() / 8f - (float)item.afxl().afyb().ktq())));
                }
            }
            if (item.afxo() == null)
            {
                return;
            }
            if ((int)item.afxn() != 0)
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz((float)item.afxo().afyb().ktq())));
            }
            else
            {
                gccHtmlWriter.ajmd(new ActionEntry2("", NumberFormatter.aluz(this._rightMargin.Points() - (float)item.afxo().afxz() / 8f - (float)item.afxo().afyb().ktq())));
            }
        }
    }
}
