/*
 * Stores a section's margins, header distances and gutter, read from section property modifier
 * records, and writes them out as formatted numbers. ApplySprm is called once per record and sets
 * the matching field, so it must run before DrawSectionLines, which combines those fields with
 * page border settings from a SectionPropertyReader. GetChildNodes exposes all seven measurements
 * in a fixed order. Each value DrawSectionLines writes goes through NumberFormatter2.FormatValue
 * to the writer's akem method.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SectionSprmHandler : ActionBase4
{
    /// <summary>
    /// Top and bottom are read as signed 16-bit values, so they can be negative; the other five are
    /// unsigned. Each stays null until ApplySprm sees its modifier.
    /// </summary>
    private SignedTwips m_dyaTop;
    private TwipMeasure m_dxaRight;
    private SignedTwips m_dyaBottom;
    private TwipMeasure m_dxaLeft;
    private TwipMeasure m_dyaHdrTop;
    private TwipMeasure m_dyaHdrBottom;
    private TwipMeasure m_dzaGutter;

    /// <summary>
    /// Matches the record's code against seven section modifiers and stores the first two operand
    /// bytes in the matching field, replacing any earlier value; any other code returns false and
    /// changes nothing.
    /// </summary>
    internal bool ApplySprm(SprmRecord sprm)
    {
        SprmEnum sprmEnum = (SprmEnum)sprm.Sprm().aaff();

        if (sprmEnum.Equals(SprmEnum.sprmSDxaLeft) == true)
        {
            // BitConverter uses machine byte order and throws if the operand has fewer than two
            // bytes; the unsigned read gives 0 to 65535, e.g. 1440 twips, which is 72 points at 20
            // twips per point.
            m_dxaLeft = new TwipMeasure((uint)BitConverter.ToUInt16(sprm.OperandData(), 0));
        }
        else if (sprmEnum.Equals(SprmEnum.sprmSDxaRight) == true)
        {
            m_dxaRight = new TwipMeasure((uint)BitConverter.ToUInt16(sprm.OperandData(), 0));
        }
        else if (sprmEnum.Equals(SprmEnum.sprmSDyaTop) == true)
        {
            // A signed read, so operand bytes FF FF give -1 rather than 65535.
            m_dyaTop = new SignedTwips((int)BitConverter.ToInt16(sprm.OperandData(), 0));
        }
        else if (sprmEnum.Equals(SprmEnum.sprmSDyaBottom) == true)
        {
            m_dyaBottom = new SignedTwips((int)BitConverter.ToInt16(sprm.OperandData(), 0));
        }
        else if (sprmEnum.Equals(SprmEnum.sprmSDzaGutter) == true)
        {
            m_dzaGutter = new TwipMeasure((uint)BitConverter.ToUInt16(sprm.OperandData(), 0));
        }
        else if (sprmEnum.Equals(SprmEnum.sprmSDyaHdrTop) == true)
        {
            m_dyaHdrTop = new TwipMeasure((uint)BitConverter.ToUInt16(sprm.OperandData(), 0));
        }
        else if (sprmEnum.Equals(SprmEnum.sprmSDyaHdrBottom) == true)
        {
            m_dyaHdrBottom = new TwipMeasure((uint)BitConverter.ToUInt16(sprm.OperandData(), 0));
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Always returns seven nodes in the order top, right, bottom, left, header top, header bottom,
    /// gutter; fields never set are added as null entries.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        ArrayList nodes = new ArrayList();

        nodes.Add(new ChildNode(PdfNamedAction.b("", 9), (ActionOwner)m_dyaTop));
        nodes.Add(new ChildNode(PdfNamedAction.b("", 9), (ActionOwner)m_dxaRight));
        nodes.Add(new ChildNode(PdfNamedAction.b("", 9), (ActionOwner)m_dyaBottom));
        nodes.Add(new ChildNode(PdfNamedAction.b("", 9), (ActionOwner)m_dxaLeft));
        nodes.Add(new ChildNode(PdfNamedAction.b("", 9), (ActionOwner)m_dyaHdrTop));
        nodes.Add(new ChildNode(PdfNamedAction.b("", 9), (ActionOwner)m_dyaHdrBottom));
        nodes.Add(new ChildNode(PdfNamedAction.b("", 9), (ActionOwner)m_dzaGutter));

        return (ChildNode[])nodes.ToArray(typeof(ChildNode));
    }

    public FormField[] GetChildProperties()
    {
        return new FormField[0];
    }

    internal void DrawSectionLines(ElementWriter writer, RenderContext2 context, string position, SectionPropertyReader reader)
    {
        PageBorderSettings borders = reader.PageBorders();

        // A null or empty position falls back to the value the first branch tests for, so it takes
        // that branch.
        if (string.IsNullOrEmpty(position))
        {
            position = PdfNamedAction.b("", 5);
        }

        // Writes the header distances, then the right and left margins, each only when its field
        // is set.
        if (position == PdfNamedAction.b("", 5))
        {
            if (m_dyaHdrTop != null)
            {
                writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaHdrTop.Points())));
            }
            if (m_dyaHdrBottom != null)
            {
                writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaHdrBottom.Points())));
            }
            if (m_dxaRight != null)
            {
                // Without border settings or without a right border, the plain margin in points is
                // written.
                if (borders == null || borders.agpu() == null)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaRight.Points())));
                }
                else if (borders.agpx() != 0)
                {
                    // With agpx() nonzero, the border's agqj() divided by 8 and its lky() are
                    // subtracted: margin 72, agqj() 12, lky() 4 gives 72 - 1.5 - 4 = 66.5.
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaRight.Points() - borders.agpu().agqj() / 8f - borders.agpu().agqh().lky())));
                }
                else
                {
                    // With agpx() zero only lky() is written and the margin is not used.
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpu().agqh().lky())));
                }
            }
            if (m_dxaLeft != null)
            {
                // The left side follows the same three cases, using agpt() in place of agpu().
                if (borders == null || borders.agpt() == null)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaLeft.Points())));
                }
                else if (borders.agpx() != 0)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaLeft.Points() - borders.agpt().agqj() / 8f - borders.agpt().agqh().lky())));
                }
                else
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpt().agqh().lky())));
                }
            }
        }
        else if (position == PdfNamedAction.b("", 5))
        {
            // Without border settings only top and bottom are written, and the method then
            // returns, skipping the border-based entries below.
            if (borders == null)
            {
                if (m_dyaTop != null)
                {
                    if (m_dyaHdrTop == null)
                    {
                        writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaTop.aogp())));
                    }
                    else if (reader.HeaderDefault() == null || reader.HeaderDefault().nyn().Count <= 2)
                    {
                        writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((m_dyaTop.aogn() - m_dyaHdrTop.Twips()) / 20f)));
                    }
                    else if (m_dyaTop.aogn() > m_dyaHdrTop.Twips())
                    {
                        // Otherwise the larger value is pushed out by half the gap: top 1440,
                        // header 720 gives (1440 + 360) / 20 = 90.
                        writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((m_dyaTop.aogn() + (m_dyaTop.aogn() - m_dyaHdrTop.Twips()) / 2f) / 20f)));
                    }
                    else if (m_dyaHdrTop.Twips() > m_dyaTop.aogn())
                    {
                        // Header 1080, top 720 gives (1080 + 180) / 20 = 63; when both are equal
                        // neither test holds and nothing is written for the top.
                        writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((m_dyaHdrTop.Twips() + (m_dyaHdrTop.Twips() - m_dyaTop.aogn()) / 2f) / 20f)));
                    }
                }
                if (m_dyaBottom != null)
                {
                    if (m_dyaHdrBottom == null)
                    {
                        writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaBottom.aogp())));
                    }
                    else
                    {
                        // Bottom has no header-count cases: bottom 1440, header 720 gives 36.
                        writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((m_dyaBottom.aogn() - m_dyaHdrBottom.Twips()) / 20f)));
                    }
                }
                return;
            }

            // From here the margins and header distances are read without null checks, so each
            // must have been set by ApplySprm when its border side exists; top and bottom sides
            // write two values each, left and right one.
            if (borders.agps() != null)
            {
                if (borders.agpx() != 0)
                {
                    // With agpx() nonzero the first value is top minus header minus lky() minus
                    // agqj()/8, e.g. 72 - 36 - 4 - 1 = 31, and the second is lky() alone.
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaTop.aogp() - m_dyaHdrTop.Points() - borders.agps().agqh().lky() - borders.agps().agqj() / 8f)));
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agps().agqh().lky())));
                }
                else
                {
                    // With agpx() zero the order changes: lky() less the header distance comes
                    // first, then top less lky() and agqj()/8.
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agps().agqh().lky() - m_dyaHdrTop.Points())));
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaTop.aogp() - borders.agps().agqh().lky() - borders.agps().agqj() / 8f)));
                }
            }
            // Bottom uses agpv() with the bottom margin and header distance, in the same two cases
            // as top.
            if (borders.agpv() != null)
            {
                if (borders.agpx() != 0)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaBottom.aogp() - m_dyaHdrBottom.Points() - borders.agpv().agqh().lky() - borders.agpv().agqj() / 8f)));
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpv().agqh().lky())));
                }
                else
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpv().agqh().lky() - m_dyaHdrBottom.Points())));
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dyaBottom.aogp() - borders.agpv().agqh().lky() - borders.agpv().agqj() / 8f)));
                }
            }
            // Left and right reverse the first branch: here a nonzero agpx() writes only lky(),
            // and zero writes the margin less agqj()/8 and lky().
            if (borders.agpt() != null)
            {
                if (borders.agpx() != 0)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpt().agqh().lky())));
                }
                else
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaLeft.Points() - borders.agpt().agqj() / 8f - borders.agpt().agqh().lky())));
                }
            }
            if (borders.agpu() != null)
            {
                if (borders.agpx() != 0)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpu().agqh().lky())));
                }
                else
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaRight.Points() - borders.agpu().agqj() / 8f - borders.agpu().agqh().lky())));
                }
            }
        }
        else if (position == PdfNamedAction.b("", 5))
        {
            // Without border settings this branch writes nothing; otherwise left and right follow
            // the same rules as in the branch above.
            if (borders == null)
            {
                return;
            }
            if (borders.agpt() != null)
            {
                if (borders.agpx() != 0)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpt().agqh().lky())));
                }
                else
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaLeft.Points() - borders.agpt().agqj() / 8f - borders.agpt().agqh().lky())));
                }
            }
            if (borders.agpu() != null)
            {
                if (borders.agpx() != 0)
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue((float)borders.agpu().agqh().lky())));
                }
                else
                {
                    writer.akem(new ActionEntry(PdfNamedAction.b("", 5), NumberFormatter2.FormatValue(m_dxaRight.Points() - borders.agpu().agqj() / 8f - borders.agpu().agqh().lky())));
                }
            }
        }
    }
}
