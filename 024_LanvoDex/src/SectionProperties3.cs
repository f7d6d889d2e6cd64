/*
 * Collects a section's margins, header and footer distances and gutter from sprms, lists them as
 * seven attributes, and writes derived point values to an ActionWriter. ApplySprm has to run
 * first, since every field stays null until its sprm arrives. DrawBorders takes border data from
 * the given SectionProperties2 and, depending on side, writes each margin whole or reduced by
 * border values. Raw values are divided by 20 to turn twips into points.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// section margins, header/footer distances and gutter
/// </summary>
internal class SectionProperties3 : ElementBase
{
    /// <summary>
    /// Top and bottom margins are FontSizeValue built from a signed 16-bit operand, unlike the
    /// unsigned TwipsValue fields, so they can be negative.
    /// </summary>
    private FontSizeValue topMargin;

    private TwipsValue rightMargin;

    private FontSizeValue bottomMargin;

    private TwipsValue leftMargin;

    private TwipsValue headerDistance;

    private TwipsValue footerDistance;

    private TwipsValue gutter;

    #region method opts

    /// <summary>
    /// Stores the operand of a section margin sprm in its field and returns true; any other sprm
    /// changes nothing and returns false. Each case reads only the first two operand bytes, in
    /// BitConverter's machine byte order.
    /// </summary>
    internal bool ApplySprm(Sprm sprm)
    {
        switch ((SprmEnum)sprm.Descriptor().aagf())
        {
            case SprmEnum.sprmSDyaTop:
                // Signed read: the bytes 60 FA give -1440 here, where the unsigned reads below
                // would give 64096.
                topMargin = new FontSizeValue((int)BitConverter.ToInt16(sprm.OperandBytes(), 0));
                break;

            case SprmEnum.sprmSDyaBottom:
                bottomMargin = new FontSizeValue((int)BitConverter.ToInt16(sprm.OperandBytes(), 0));
                break;

            case SprmEnum.sprmSDyaHdrTop:
                headerDistance = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes(), 0));
                break;

            case SprmEnum.sprmSDyaHdrBottom:
                footerDistance = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes(), 0));
                break;

            case SprmEnum.sprmSDxaLeft:
                leftMargin = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes(), 0));
                break;

            case SprmEnum.sprmSDxaRight:
                rightMargin = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes(), 0));
                break;

            case SprmEnum.sprmSDzaGutter:
                gutter = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes(), 0));
                break;

            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns all seven fields in a fixed order, top, right, bottom, left, header, footer, gutter,
    /// passing unset fields as null.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        ArrayList list = new ArrayList();
        list.Add(new ChildNode(PdfNamedAction.b("", 5), topMargin));
        list.Add(new ChildNode(PdfNamedAction.b("", 5), rightMargin));
        list.Add(new ChildNode(PdfNamedAction.b("", 5), bottomMargin));
        list.Add(new ChildNode(PdfNamedAction.b("", 5), leftMargin));
        list.Add(new ChildNode(PdfNamedAction.b("", 5), headerDistance));
        list.Add(new ChildNode(PdfNamedAction.b("", 5), footerDistance));
        list.Add(new ChildNode(PdfNamedAction.b("", 5), gutter));
        return (ChildNode[])list.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// Section margins have no child elements, so this list is always empty.
    /// </summary>
    public ActionItem[] GetChildren()
    {
        return new ActionItem[0];
    }

    /// <summary>
    /// Each value goes to writer.akff as an ActionPair wrapping CoordinateFactory.amnv, so the
    /// order of writes is the output order. borders comes from section.LineNumbering() and may be
    /// null; a null or empty side is replaced by the default name before a branch is chosen.
    /// </summary>
    internal void DrawBorders(ActionWriter writer, WriteContext context, string side, SectionProperties2 section)
    {
        BorderInfo borders = section.LineNumbering();
        if (side == null || side.Length == 0)
        {
            side = PdfNamedAction.b("", 0);
        }

        // This branch writes header and footer distances, then right and left margins; a margin
        // goes out whole when there is no border on its side.
        if (side == PdfNamedAction.b("", 0))
        {
            if (headerDistance != null)
            {
                writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(headerDistance.Points())));
            }
            if (footerDistance != null)
            {
                writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(footerDistance.Points())));
            }
            if (rightMargin != null)
            {
                if (borders == null || borders.agqs() == null)
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(rightMargin.Points())));
                }
                else if (borders.agqv() != 0)
                {
                    // With nonzero agqv() the margin is cut by an eighth of agrh() and by
                    // agrf().lmd(): margin 90, agrh() 12 and lmd() 24 give 90 - 1.5 - 24 = 64.5.
                    // With zero agqv() only lmd() is written.
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(rightMargin.Points() - (float)borders.agqs().agrh() / 8f - (float)borders.agqs().agrf().lmd())));
                }
                else
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqs().agrf().lmd())));
                }
            }
            if (leftMargin != null)
            {
                if (borders == null || borders.agqr() == null)
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(leftMargin.Points())));
                }
                else if (borders.agqv() != 0)
                {
                    // Left margin follows the same rule as the right margin above, using agqr() in
                    // place of agqs().
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(leftMargin.Points() - (float)borders.agqr().agrh() / 8f - (float)borders.agqr().agrf().lmd())));
                }
                else
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqr().agrf().lmd())));
                }
            }
        }
        else if (side == PdfNamedAction.b("", 0))
        {
            // Without borders, top and bottom are written as the margin less the header or footer
            // distance, in points, or as the bare margin when no distance is set.
            if (borders == null)
            {
                if (topMargin != null)
                {
                    if (headerDistance == null)
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(topMargin.GetPointSize())));
                    }
                    else if (section.PrimarySection() == null || section.PrimarySection().nzs().Count <= 2)
                    {
                        // With no primary section, or one whose nzs() holds at most two entries,
                        // the header distance is just subtracted: top 1440 and header 720 twips
                        // give (1440 - 720) / 20 = 36 points.
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((topMargin.Value() - headerDistance.Twips()) / 20f)));
                    }
                    else if (topMargin.Value() > headerDistance.Twips())
                    {
                        // Otherwise half the difference is added to the larger value: top 1440 and
                        // header 720 give (1440 + 360) / 20 = 90 points. The next case mirrors
                        // this when the header distance is larger, and equal values write nothing
                        // for the top.
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((topMargin.Value() + (topMargin.Value() - headerDistance.Twips()) / 2f) / 20f)));
                    }
                    else if (headerDistance.Twips() > topMargin.Value())
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((headerDistance.Twips() + (headerDistance.Twips() - topMargin.Value()) / 2f) / 20f)));
                    }
                }
                if (bottomMargin != null)
                {
                    if (footerDistance == null)
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(bottomMargin.GetPointSize())));
                    }
                    else
                    {
                        // Bottom has no primary section test: bottom 1440 and footer 720 give
                        // (1440 - 720) / 20 = 36 points.
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((bottomMargin.Value() - footerDistance.Twips()) / 20f)));
                    }
                }
            }
            else
            {
                // With borders, each side that has one is handled in turn, top, bottom, left,
                // right; top and bottom write two values each.
                if (borders.agqq() != null)
                {
                    if (borders.agqv() != 0)
                    {
                        // Nonzero agqv() first writes the margin less header distance, lmd() and
                        // an eighth of agrh(), e.g. 72 - 36 - 24 - 8 / 8 = 11, then lmd() itself.
                        // Zero agqv() writes lmd() less the header distance, then the margin less
                        // lmd() and the eighth of agrh().
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(topMargin.GetPointSize() - headerDistance.Points() - (float)borders.agqq().agrf().lmd() - (float)borders.agqq().agrh() / 8f)));
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqq().agrf().lmd())));
                    }
                    else
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqq().agrf().lmd() - headerDistance.Points())));
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(topMargin.GetPointSize() - (float)borders.agqq().agrf().lmd() - (float)borders.agqq().agrh() / 8f)));
                    }
                }
                if (borders.agqt() != null)
                {
                    if (borders.agqv() != 0)
                    {
                        // Bottom repeats the top pattern with footerDistance and agqt().
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(bottomMargin.GetPointSize() - footerDistance.Points() - (float)borders.agqt().agrf().lmd() - (float)borders.agqt().agrh() / 8f)));
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqt().agrf().lmd())));
                    }
                    else
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqt().agrf().lmd() - footerDistance.Points())));
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(bottomMargin.GetPointSize() - (float)borders.agqt().agrf().lmd() - (float)borders.agqt().agrh() / 8f)));
                    }
                }
                if (borders.agqr() != null)
                {
                    if (borders.agqv() != 0)
                    {
                        // Here agqv() works the other way round from the first branch: nonzero
                        // writes only lmd(), zero writes the reduced margin.
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqr().agrf().lmd())));
                    }
                    else
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(leftMargin.Points() - (float)borders.agqr().agrh() / 8f - (float)borders.agqr().agrf().lmd())));
                    }
                }
                if (borders.agqs() != null)
                {
                    if (borders.agqv() != 0)
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqs().agrf().lmd())));
                    }
                    else
                    {
                        writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(rightMargin.Points() - (float)borders.agqs().agrh() / 8f - (float)borders.agqs().agrf().lmd())));
                    }
                }
            }
        }
        else if (side == PdfNamedAction.b("", 0))
        {
            // This branch writes only left and right, by the same rule as the bordered case above,
            // and writes nothing when there are no borders.
            if (borders == null)
            {
                return;
            }
            if (borders.agqr() != null)
            {
                if (borders.agqv() != 0)
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqr().agrf().lmd())));
                }
                else
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(leftMargin.Points() - (float)borders.agqr().agrh() / 8f - (float)borders.agqr().agrf().lmd())));
                }
            }
            if (borders.agqs() != null)
            {
                if (borders.agqv() != 0)
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv((float)borders.agqs().agrf().lmd())));
                }
                else
                {
                    writer.akff(new ActionPair(PdfNamedAction.b("", 0), CoordinateFactory.amnv(rightMargin.Points() - (float)borders.agqs().agrh() / 8f - (float)borders.agqs().agrf().lmd())));
                }
            }
        }
    }

    #endregion

    public SectionProperties3()
    {
    }
}
