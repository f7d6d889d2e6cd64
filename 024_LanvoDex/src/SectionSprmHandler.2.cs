/*
 * Collects a section's margin values from sprm records and turns them into draw commands.
 * ParseSprm is called once per record: it reads the first two operand bytes as a 16-bit value,
 * signed for top and bottom and unsigned for the other five, and stores it as twips in one of
 * seven fields, returning false for any other code. GetActionItems reports all seven fields, and
 * BuildCommands later emits commands from them, adjusting them by the spacing and line width of
 * the inherited section layout's borders when there is one.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SectionSprmHandler : ActionBase2 {
    /// <summary>
    /// Each field stays null until ParseSprm sees its sprm, and BuildCommands checks several of
    /// them for null to skip a value that was not given.
    /// </summary>
    private SignedTwips top;
    private UnsignedTwips right;
    private SignedTwips bottom;
    private UnsignedTwips left;
    private UnsignedTwips headerDistance;
    private UnsignedTwips footerDistance;
    private UnsignedTwips gutter;

    // Summary:
    // Allows the builder to parse specified sprm
    //
    // Parameters:
    //   inputSprm:
    //     Input sprm
    //
    // Returns:
    //     true, if this builder can process specified sprm
    internal bool ParseSprm(SprmRecord inputSprm) {
        bool result = true;

        SprmEnum sprmCode = (SprmEnum)inputSprm.Descriptor.SprmCode;
        if (sprmCode == SprmEnum.sprmSDyaTop) {
            // BitConverter reads in the machine's byte order and throws when Bytes holds fewer
            // than two bytes; on a little-endian machine the bytes 0xA0 0x05 give 1440.
            top = new SignedTwips(BitConverter.ToInt16(inputSprm.Bytes, 0));
        } else if (sprmCode == SprmEnum.sprmSDyaBottom) {
            bottom = new SignedTwips(BitConverter.ToInt16(inputSprm.Bytes, 0));
        } else if (sprmCode == SprmEnum.sprmSDyaHdrTop) {
            // Unsigned read: bytes 0xFF 0xFF give 65535 here, where the signed top and bottom
            // reads would give -1.
            headerDistance = new UnsignedTwips((uint)BitConverter.ToUInt16(inputSprm.Bytes, 0));
        } else if (sprmCode == SprmEnum.sprmSDyaHdrBottom) {
            footerDistance = new UnsignedTwips((uint)BitConverter.ToUInt16(inputSprm.Bytes, 0));
        } else if (sprmCode == SprmEnum.sprmSDxaLeft) {
            left = new UnsignedTwips((uint)BitConverter.ToUInt16(inputSprm.Bytes, 0));
        } else if (sprmCode == SprmEnum.sprmSDxaRight) {
            right = new UnsignedTwips((uint)BitConverter.ToUInt16(inputSprm.Bytes, 0));
        } else if (sprmCode == SprmEnum.sprmSDzaGutter) {
            gutter = new UnsignedTwips((uint)BitConverter.ToUInt16(inputSprm.Bytes, 0));
        } else {
            // An unknown code leaves every field unchanged and returns false, so the caller learns
            // this handler did not take the record.
            result = false;
        }
        return result;
    }

    public ActionItem[] GetActionItems()
    {
        ArrayList items = new ArrayList();
        // Items come in a fixed order (top, right, bottom, left, header, footer, gutter), and a
        // field that was never parsed is passed as null.
        items.Add(new ActionItem(PdfNamedAction.b("", 3), top));
        items.Add(new ActionItem(PdfNamedAction.b("", 3), right));
        items.Add(new ActionItem(PdfNamedAction.b("", 3), bottom));
        items.Add(new ActionItem(PdfNamedAction.b("", 3), left));
        items.Add(new ActionItem(PdfNamedAction.b("", 3), headerDistance));
        items.Add(new ActionItem(PdfNamedAction.b("", 3), footerDistance));
        items.Add(new ActionItem(PdfNamedAction.b("", 3), gutter));
        return (ActionItem[])items.ToArray(typeof(ActionItem));
    }

    public ActionEntry[] GetActionEntries()
    {
        // Always empty: this handler adds no entries.
        return new ActionEntry[0];
    }

    // Summary:
    // Build and append commands
    //
    // Parameters:
    //   comms:
    //     Commands
    //
    //   height:
    //     Page context
    //
    //   varValue:
    //     Layout mode; a default one is used when null or empty
    //
    //   page:
    //     Document part that holds the section layout
    internal void BuildCommands(ContentWriter4 comms, PageContext height, string varValue, DocumentPart page) {
        // A null layout selects the branches that use the margins without any border adjustment.
        SectionLayoutInfo inherited = page.SectionLayout;

        // A null or empty mode is replaced by the default before the comparisons below.
        if (varValue == null || varValue.Length == 0)
        {
            varValue = PdfNamedAction.b("", 17);
        }

        if (varValue == PdfNamedAction.b("", 17))
        {
            // Header and footer distances are written as points with no border adjustment.
            if (headerDistance != null) {
                comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(headerDistance.Points)));
            }

            if (footerDistance != null) {
                comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(footerDistance.Points)));
            }

            if (right != null) {
                // With an inherited right border, OffsetFrom decides the value: 0 uses only the
                // border spacing, any other value subtracts an eighth of the line width and the
                // spacing from the margin, e.g. right 72 points, width 8, spacing 4 give 72 - 1 -
                // 4 = 67.
                if (inherited != null && inherited.RightBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.RightBorder.Spacing.Value)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(right.Points - (float)inherited.RightBorder.LineWidth / 8f - (float)inherited.RightBorder.Spacing.Value)));
                    }
                } else {
                    comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(right.Points)));
                }
            }

            // Left follows the same rule as right, using the left border.
            if (left != null) {
                if (inherited != null && inherited.LeftBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.LeftBorder.Spacing.Value)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(left.Points - (float)inherited.LeftBorder.LineWidth / 8f - (float)inherited.LeftBorder.Spacing.Value)));
                    }
                } else {
                    comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(left.Points)));
                }
            }
        }
        else if (varValue == PdfNamedAction.b("", 17))
        {
            // Without an inherited layout, top and bottom are derived from their own values and
            // the header and footer distances, in twips divided by 20.
            if (inherited == null)
            {
                if (top != null)
                {
                    if (headerDistance != null)
                    {
                        // More than two sections select the formulas that add half the difference;
                        // with two or fewer, the header distance is just subtracted. When top
                        // equals the header distance, neither of the next two commands is added.
                        if (page.Document != null && page.Document.Sections.Count > 2)
                        {
                            if (top.Value > headerDistance.Value)
                            {
                                // top 1440 and header 720 give (1440 + 720 / 2) / 20 = 90.
                                comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((top.Value + (top.Value - headerDistance.Value) / 2f) / 20f)));
                            }
                            if (headerDistance.Value > top.Value)
                            {
                                // header 900 and top 720 give (900 + 180 / 2) / 20 = 49.5.
                                comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(((float)headerDistance.Value + (headerDistance.Value - top.Value) / 2f) / 20f)));
                            }
                        } else {
                            // top 1440 and header 720 give (1440 - 720) / 20 = 36.
                            comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((top.Value - headerDistance.Value) / 20f)));
                        }
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(top.Points)));
                    }
                }

                if (bottom != null)
                {
                    if (footerDistance != null)
                    {
                        // bottom 1080 and footer 720 give (1080 - 720) / 20 = 18.
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((bottom.Value - footerDistance.Value) / 20f)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(bottom.Points)));
                    }
                }
            } else {
                // With an inherited layout, each top or bottom border adds two commands and each
                // left or right border adds one, and these formulas read the margin fields
                // directly, so the matching sprms are expected to have been parsed.
                if (inherited.TopBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.TopBorder.Spacing.Value - headerDistance.Points)));
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(top.Points - (float)inherited.TopBorder.Spacing.Value - (float)inherited.TopBorder.LineWidth / 8f)));
                    } else {
                        // A nonzero OffsetFrom moves the header distance into one value: 72 - 36 -
                        // 4 - 1 = 31 with the same numbers, and the second command is the spacing
                        // alone, 4.
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(top.Points - headerDistance.Points - (float)inherited.TopBorder.Spacing.Value - (float)inherited.TopBorder.LineWidth / 8f)));
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.TopBorder.Spacing.Value)));
                    }
                }

                if (inherited.BottomBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        // Bottom follows the top pattern, with bottom and the footer distance in
                        // place of top and the header distance.
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.BottomBorder.Spacing.Value - footerDistance.Points)));
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(bottom.Points - (float)inherited.BottomBorder.Spacing.Value - (float)inherited.BottomBorder.LineWidth / 8f)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(bottom.Points - footerDistance.Points - (float)inherited.BottomBorder.Spacing.Value - (float)inherited.BottomBorder.LineWidth / 8f)));
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.BottomBorder.Spacing.Value)));
                    }
                }

                // Here left and right swap the rule used in the first mode: OffsetFrom 0 gives the
                // adjusted margin and a nonzero value gives the spacing alone.
                if (inherited.LeftBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(left.Points - (float)inherited.LeftBorder.LineWidth / 8f - (float)inherited.LeftBorder.Spacing.Value)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.LeftBorder.Spacing.Value)));
                    }
                }

                if (inherited.RightBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(right.Points - (float)inherited.RightBorder.LineWidth / 8f - (float)inherited.RightBorder.Spacing.Value)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.RightBorder.Spacing.Value)));
                    }
                }
            }
        }
        else if (varValue == PdfNamedAction.b("", 17))
        {
            // Only left and right are handled, and only when an inherited layout exists; without
            // one this mode adds no commands.
            if (inherited != null)
            {
                if (inherited.LeftBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(left.Points - (float)inherited.LeftBorder.LineWidth / 8f - (float)inherited.LeftBorder.Spacing.Value)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.LeftBorder.Spacing.Value)));
                    }
                }

                if (inherited.RightBorder != null)
                {
                    if (inherited.OffsetFrom == 0)
                    {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create(right.Points - (float)inherited.RightBorder.LineWidth / 8f - (float)inherited.RightBorder.Spacing.Value)));
                    } else {
                        comms.Add(new DrawCommand(PdfNamedAction.b("", 17), PositionFactory.Create((float)inherited.RightBorder.Spacing.Value)));
                    }
                }
            }
        }
    }
}
