/*
 * Converts formatting between the document model (Border, TabCollection, ParagraphFormat,
 * TableRow) and the sprm containers BorderData, TabSprm and SprmSource. The read methods copy
 * values out of sprms into the model. They turn twentieths of a point and eighths of a point back
 * into points. The write methods go the other way and round point values to integers.
 * ApplyParagraphProperties copies the format's stored sprm list into the source, then settles
 * justification from the format, the paragraph and its style, and last fills spacing from a table
 * style through WriteSprm. WriteSprm maps an integer property key to setter calls and hands
 * borders, shading colors and tabs to private helpers.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Converts paragraph, tab, border, shading and table row formatting to and from sprm records.
/// </summary>
internal class DocumentPropertyWriter
{
    /// <summary>
    /// Retrieves the border from the given sprm
    /// </summary>
    internal static void ReadBorder(BorderData sprm, Border border)
    {
        //Border description and options
        border.BorderType = (BorderStyle)sprm.ᜄ();
        border.Color = sprm.ᜅ();
        border.Shadow = sprm.ᜋ();

        //Lengths for the border
        if (!sprm.ᜁ())
        {
            // The stored width is in eighths of a point, so a stored 12 gives a LineWidth of 1.5.
            // Width and space are read only when the check on the sprm returns false; otherwise
            // the border keeps its earlier LineWidth and Space.
            border.LineWidth = sprm.ᜊ() / 8.0f;
            border.Space = sprm.ᜆ();
        }
    }

    /// <summary>
    /// Retrieves the sprm from the given border
    /// </summary>
    internal static void WriteBorder(BorderData sprm, Border border)
    {
        // Both branches call the same six setters, the default one with zeros, false and
        // Color.Empty. So a reused BorderData always has those values overwritten, and
        // WriteBorders relies on that when it shares one instance across six sides.
        if (!border.IsDefault)
        {
            // The color is written twice: once as the index of the nearest named color, narrowed
            // to a byte, and once as the full Color value.
            sprm.ᜁ((byte)NamedColor.NearestIndex(border.Color));
            sprm.ᜀ(border.Color);
            sprm.ᜃ((byte)border.BorderType);

            // Points become eighths of a point, so a width of 1.5 gives 12. Only widths up to
            // 31.875 points fit the byte.
            sprm.ᜀ((byte)Math.Round((double)(border.LineWidth * 8)));
            // Space is rounded to whole units with no scaling, matching ReadBorder, which reads it
            // back unscaled.
            sprm.ᜂ((byte)Math.Round((double)border.Space));

            sprm.ᜀ(border.Shadow);
        }
        else
        {
            sprm.ᜁ((byte)0);
            sprm.ᜀ(Color.Empty);
            sprm.ᜃ((byte)0);

            sprm.ᜀ((byte)0);
            sprm.ᜂ((byte)0);

            sprm.ᜀ(false);
        }
    }

    /// <summary>
    /// Get tabformat from sprmset and add them to TabCollection
    /// </summary>
    /// <param name="sprmSet">sprmset to be analysed</param>
    /// <param name="tabs">TabCollection to add tab items</param>
    internal static void ReadTabs(TabSprm sprmSet, TabCollection tabs)
    {
        TabDescriptor tabFormat = null;
        //set (add or replace) items
        for (int i = 0; i < sprmSet.ᜋ(); i++)
        {
            // Each set position has a descriptor at the same index. A missing descriptor is
            // replaced by one built from zero, so the new tab still gets a justification and a
            // leader.
            tabFormat = sprmSet.ᜊ()[i];
            if (tabFormat == null)
                tabFormat = new TabDescriptor((byte)0);

            Tab tab = tabs.AddTab();
            // Positions are stored in twentieths of a point, so 720 becomes a 36-point tab.
            tab.Position = sprmSet.ᜈ()[i] / 20f;
            tab.Justification = tabFormat.ᜂ();
            tab.TabLeader = tabFormat.ᜁ();
        }
        //deleted items
        if (sprmSet.ᜉ() != null)
        {
            // Deleted positions become separate Tab entries that carry only DeletePosition, kept
            // raw and unconverted. WriteTabs tells them apart from set tabs by a non-zero
            // DeletePosition.
            for (int i = 0; i < sprmSet.ᜉ().Length; i++)
            {
                Tab delTab = tabs.AddTab();
                delTab.DeletePosition = sprmSet.ᜉ()[i];
            }
        }
    }

    /// <summary>
    /// Blt paragraph border.
    /// </summary>
    /// <param name="border">border</param>
    /// <param name="paraFormat">ParagraphFormat</param>
    /// <returns>New border.</returns>
    private static Borders GetParagraphBorders(Borders border, ParagraphFormat paraFormat)
    {
        // A null argument falls back to the format's own Borders, so callers never get null back
        // unless that is null too.
        if (border == null)
            border = paraFormat.Borders;
        return border;
    }

    /// <summary>
    /// Reads the sprms of the given source into the ParagraphFormat
    /// </summary>
    /// <param name="clone">The sprm source to read from</param>
    /// <param name="paraFormat">The ParagraphFormat to fill</param>
    public static void ReadParagraphFormat(SprmSource clone, ParagraphFormat paraFormat)
    {
        // The source's sprm list is stored on the format first. ApplyParagraphProperties later
        // walks paraFormat.Sprms to copy those entries back into a source.
        paraFormat.Sprms = clone.ᜰ();

        //Justification of right-to-left paragraphs
        if (clone.ᜰ().ᜄ(9281) && clone.cwt())
        {
            // This runs only when the source holds sprm 9281 and its cwt() check is true. Without
            // sprm 9313 the value from ᝂ() is used as is. With 9313 the value from ᜦ() is
            // mirrored.
            if (!clone.ᜰ().ᜄ(9313))
                paraFormat.ParaProps.ᜁ(clone.ᝂ());
            else
            {
                // This mapping is the same as ConvertJustification. A stored Left becomes Right, a
                // stored Right becomes Left, and Center or any other value passes through
                // unchanged.
                switch (clone.ᜦ())
                {
                    case ParagraphJustify.Left:
                        paraFormat.ParaProps.ᜁ(ParagraphJustify.Right);
                        break;
                    case ParagraphJustify.Right:
                        paraFormat.ParaProps.ᜁ(ParagraphJustify.Left);
                        break;
                    default:
                        paraFormat.ParaProps.ᜁ(clone.ᜦ());
                        break;
                }
            }
        }

        //Fill Color
        if (clone.cwc().ᜁ() != TextureStyle.TextureNone)
        {
            // A texture other than TextureNone copies all three shading values. With no texture,
            // only a non-empty back color is copied, and ForeColor and TextureStyle stay as they
            // were.
            paraFormat.TextureStyle = clone.cwc().ᜁ();
            paraFormat.ForeColor = clone.cwc().ᜃ();
            paraFormat.BackColor = clone.cwc().ᜂ();
        }
        else if (!clone.cwc().ᜂ().IsEmpty)
            paraFormat.BackColor = clone.cwc().ᜂ();

        //TextDirection
        if (!(clone.ᝢ() == 4))
        {
            // A source value of 4 leaves TextAlignment untouched. Any other value is cast straight
            // to the TextAlignment enum with no range check.
            paraFormat.TextAlignment = (TextAlignment)clone.ᝢ();
        }
    }

    /// <summary>
    /// Mirrors left and right justification.
    /// </summary>
    internal static ParagraphJustify ConvertJustification(ParagraphJustify justify)
    {
        switch (justify)
        {
            case ParagraphJustify.Left:
                return ParagraphJustify.Right;
            case ParagraphJustify.Right:
                return ParagraphJustify.Left;
            default:
                return justify;
        }
    }

    /// <summary>
    /// Converts a horizontal alignment into a paragraph justification.
    /// </summary>
    private static ParagraphJustify ToParagraphJustify(HorizontalAlignment alignment)
    {
        // Justify maps to LeftAndRight and Distribute to Distribute. Left and any value not listed
        // fall to ParagraphJustify.Left.
        switch (alignment)
        {
            case HorizontalAlignment.Center:
                return ParagraphJustify.Center;
            case HorizontalAlignment.Right:
                return ParagraphJustify.Right;
            case HorizontalAlignment.Justify:
                return ParagraphJustify.LeftAndRight;
            case HorizontalAlignment.Distribute:
                return ParagraphJustify.Distribute;
            default:
                return ParagraphJustify.Left;
        }
    }

    /// <summary>
    /// Writes the properties of a ParagraphFormat into the sprm source
    /// </summary>
    public static void ApplyParagraphProperties(SprmSource clone, ParagraphFormat paraFormat, Paragraph owner)
    {
        // A format without a list gets an empty one, so the copy loop below then runs zero times.
        if (paraFormat.Sprms == null)
            paraFormat.Sprms = new CellDataList();

        Sprm sprm = null;
        paraFormat.Sprms.ᜆ(25703);
        bool isNestedTable = false;
        // The count is read after the call with 25703, so the loop covers the list as that call
        // leaves it.
        int count = paraFormat.Sprms.ᜈ();
        for (int i = 0; i < count; i++)
        {
            sprm = paraFormat.Sprms.ᜁ(i);
            // A format sprm is appended unless the source's check on its code is true. If the
            // check on 50751 or 50799 is true, every entry is appended regardless.
            if (!clone.ᜂ(sprm.ᜈ()) || clone.ᜂ(50751) || clone.ᜂ(50799))
                clone.ᜰ().ᜃ().Add(sprm);
        }

        // Three owners up from a paragraph in a cell is the Table. If that table's own owner is a
        // TableCell, the table is nested, and that later stops the ᜆ(false) calls from running.
        if (owner != null && owner.IsInCell && owner.Owner.Owner.Owner is Table)
            isNestedTable = owner.Owner.Owner.Owner.Owner is TableCell;

        //Justification
        if (clone.ᝪ() && owner != null && !paraFormat.IsBidi && !clone.ᜰ().ᜄ(9313))
        {
            // Order of precedence: the format's own props (9219 before 9313), then the paragraph's
            // format, then its paragraph style, and last the format's ᝂ() value. This block runs
            // only for non-bidi formats that have an owner, when the source lacks 9313.
            if (paraFormat.ParaProps.ᜰ().ᜄ(9219))
                clone.ᜂ(paraFormat.ParaProps.ᝂ());
            else if (paraFormat.ParaProps.ᜰ().ᜄ(9313))
                clone.ᜂ(paraFormat.ParaProps.ᜦ());
            else if (owner.Format.Sprms.ᜄ(9219))
                clone.ᜂ(owner.Format.ParaProps.ᝂ());
            else if (owner.Format.Sprms.ᜄ(9313))
                clone.ᜂ(owner.Format.ParaProps.ᜦ());
            else if (owner.ParaStyle != null && owner.ParaStyle.ParagraphFormat.Sprms.ᜄ(9219))
                clone.ᜂ(owner.ParaStyle.ParagraphFormat.ParaProps.ᝂ());
            else if (owner.ParaStyle != null && owner.ParaStyle.ParagraphFormat.Sprms.ᜄ(9313))
                clone.ᜂ(owner.ParaStyle.ParagraphFormat.ParaProps.ᜦ());
            else
                clone.ᜂ(paraFormat.ParaProps.ᝂ());
        }

        // This applies only to owned, non-bidi paragraphs whose source holds both 9219 and 9313.
        // It runs before the alignment switch, so the switch sees the adjusted list.
        if (!paraFormat.IsBidi && clone.ᝪ() && owner != null && clone.ᜰ().ᜄ(9219) && clone.ᜰ().ᜄ(9313))
            clone.ᜰ().ᜆ(9313);

        // The switch runs for any paragraph with an owner. An unowned paragraph reaches it only
        // when it is bidi and its format holds 9281.
        if (owner != null || (paraFormat.IsBidi && paraFormat.Sprms.ᜄ(9281)))
        {
            switch (paraFormat.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    // Bidi paragraphs give the two justification setters opposite values. For
                    // example, Left writes Left through ᜁ and Right through ᜂ. Non-bidi paragraphs
                    // give both setters the same value.
                    if (paraFormat.IsBidi)
                    {
                        clone.ᜁ(ParagraphJustify.Left);
                        clone.ᜂ(ParagraphJustify.Right);
                    }
                    else
                    {
                        if (!isNestedTable)
                            clone.ᜆ(false);
                        clone.ᜁ(ParagraphJustify.Left);
                        clone.ᜂ(ParagraphJustify.Left);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (paraFormat.IsBidi)
                    {
                        clone.ᜁ(ParagraphJustify.Right);
                        clone.ᜂ(ParagraphJustify.Left);
                    }
                    else
                    {
                        if (!isNestedTable)
                            clone.ᜆ(false);
                        clone.ᜁ(ParagraphJustify.Right);
                        clone.ᜂ(ParagraphJustify.Right);
                    }
                    break;
                default:
                    // Other alignments go through ToParagraphJustify, so Justify is written as
                    // LeftAndRight. Only ᜂ is set here.
                    clone.ᜂ(ToParagraphJustify(paraFormat.HorizontalAlignment));
                    if (!paraFormat.ParaProps.ᜰ().ᜄ(9281) && !paraFormat.IsBidi && !isNestedTable)
                        clone.ᜆ(false);
                    break;
            }

            // This step comes after the switch, so it acts on the source as the switch left it. It
            // runs only for bidi formats whose props hold 9281 while the source holds 9219.
            if (paraFormat.ParaProps.ᜰ().ᜄ(9281) && paraFormat.IsBidi && clone.ᜰ().ᜄ(9219))
                clone.ᜰ().ᜆ(9219);
        }
        else
        {
            // With no owner and outside the bidi case, a value is copied into its paired setter
            // only when the getter is non-zero and the target is still zero. Non-zero targets are
            // never overwritten.
            if (clone.ᜢ() != 0 && clone.cwu() == 0)
                clone.ᜃ(clone.ᜢ());
            if (clone.ᝄ() != 0 && clone.ᜐ() == 0)
                clone.ᜍ(clone.ᝄ());
            if (clone.ᜊ() != 0 && clone.cwv() == 0)
                clone.ᜊ(clone.ᜊ());
        }

        //Spacing from the table style
        if (owner != null && owner.IsInCell && owner.Owner.Owner.Owner is Table)
        {
            // Key 9 (after), key 8 (before) and key 52 (line spacing) from the table style fill
            // only keys the paragraph lacks. The style's format is passed as context, so for key
            // 52 the line-spacing rule also comes from the style.
            TableStyleRecord tableStyle = (owner.Owner.Owner.Owner as Table).TableStyle;
            if (tableStyle != null)
            {
                if (!paraFormat.HasValue(9) && tableStyle.ᜀ().HasValue(9))
                    WriteSprm(9, tableStyle.ᜀ().AfterSpacing, clone, tableStyle.ᜀ());
                if (!paraFormat.HasValue(8) && tableStyle.ᜀ().HasValue(8))
                    WriteSprm(8, tableStyle.ᜀ().BeforeSpacing, clone, tableStyle.ᜀ());
                if (!paraFormat.HasValue(52) && tableStyle.ᜀ().HasValue(52))
                    WriteSprm(52, tableStyle.ᜀ().LineSpacing, clone, tableStyle.ᜀ());
            }
        }
    }

    /// <summary>
    /// Converts a TableRow into row sprms
    /// </summary>
    public static void ReadTableRow(SprmSource clone, TableRow row)
    {
        // Row data of 1 to 399 bytes is parsed and merged with the same rule as paragraph sprms.
        // Null data, empty data and data of 400 bytes or more is skipped.
        if (row.DataArray != null && row.DataArray.Length < 400 && row.DataArray.Length > 0)
        {
            CellDataList ms = new CellDataList(row.DataArray, 0);
            int i = 0;
            int m = ms.ᜈ();

            while (i < m)
            {
                if (!clone.ᜂ(ms.ᜇ(i).ᜈ()) || clone.ᜂ(50751) || clone.ᜂ(50799))
                    clone.ᜰ().ᜃ().Add(ms.ᜇ(i));

                ++i;
            }
        }

        //Height
        if (row.Height != 0)
        {
            // Points become twentieths, so 15.5 gives 310. Exactly turns a positive value
            // negative, and AtLeast turns a negative value positive, so the sign carries the
            // height type. A value of -310 then passes through the UInt16 cast as 65226.
            Int16 rowHeight = (Int16)Math.Round(row.Height * 20);
            if (rowHeight >= 0)
            {
                if (rowHeight > 0 && row.HeightType == TableRowHeightType.Exactly)
                    rowHeight *= -1;
            }
            else if (row.HeightType == TableRowHeightType.AtLeast)
                rowHeight *= -1;
            clone.ᜄ((UInt16)rowHeight);
        }

        //HorizontalAlignment
        if (row.RowFormat.HorizontalAlignment != RowAlignment.Left)
        {
            // The numeric value of RowAlignment is reused as ParagraphJustify with no mapping.
            // Left rows write nothing.
            clone.ᜀ((ParagraphJustify)row.RowFormat.HorizontalAlignment);
            clone.ᜃ((ParagraphJustify)row.RowFormat.HorizontalAlignment);
        }

        //IsBreakAcross
        if (!row.RowFormat.IsBreakAcrossPages)
        {
            // Both flags are set only for rows that may not break across pages. Breakable rows
            // write neither.
            clone.ᜎ(true);
            clone.ᜋ(true);
        }

        //Indentation
        if (row.RowFormat.RowIndent != 0 || row.RowFormat.LeftIndent == 0)
            clone.cvw((short)(row.RowFormat.RowIndent * 20));
    }

    /// <summary>
    /// Translate a paragraph property to the corresponding sprms
    /// </summary>
    internal static void WriteSprm(int sprm, object value, SprmSource clone, ParagraphFormat paraFormat)
    {
        // Keys are property identifiers, not sprm codes. Point values arrive as float and are
        // rounded to twentieths, so 6 points gives 120. Keys 85 to 87 are scaled by 100, so 1.5
        // gives 150. Unknown keys are ignored. Each value must be boxed as the exact type its case
        // unboxes: a boxed double for a float key throws InvalidCastException.
        switch (sprm)
        {
            case 0:
                // The value is unboxed as HorizontalAlignment and its number reused as
                // ParagraphJustify. That number goes to both setters, without the mapping used by
                // ToParagraphJustify.
                clone.ᜁ((ParagraphJustify)(HorizontalAlignment)value);
                clone.ᜂ((ParagraphJustify)(HorizontalAlignment)value);
                break;
            case 2:
                clone.ᜆ((Int16)Math.Round((double)((float)value * 20)));
                clone.ᜃ((Int16)Math.Round((double)((float)value * 20)));
                break;
            case 3:
                clone.ᜎ((Int16)Math.Round((double)((float)value * 20)));
                clone.ᜊ((Int16)Math.Round((double)((float)value * 20)));
                break;
            case 5:
                clone.ᜅ((Int16)Math.Round((double)((float)value * 20)));
                clone.ᜍ((Int16)Math.Round((double)((float)value * 20)));
                break;
            case 6:
                clone.cvw((bool)value);
                break;
            case 8:
                clone.ᜂ((UInt16)Math.Round((double)((float)value * 20)));
                break;
            case 9:
                clone.ᜆ((UInt16)Math.Round((double)((float)value * 20)));
                break;
            case 10:
                clone.cvz((bool)value);
                break;
            case 11:
                clone.cwe((bool)value);
                break;
            case 12:
                clone.ᜃ((bool)value);
                break;
            case 20:
                WriteBorders(value as Borders, clone);
                break;
            case 21:
            case 32:
                WriteShadingColor((Color)value, sprm, paraFormat, clone);
                break;
            case 30:
                WriteTabs(value as TabCollection, clone);
                break;
            case 31:
                clone.ᜆ((bool)value);
                break;
            case 33:
                // Shading is written only when the format has a texture. With TextureNone this key
                // changes nothing.
                if (paraFormat.TextureStyle != TextureStyle.TextureNone)
                {
                    ShadingSprm shading = new ShadingSprm();
                    shading.ᜀ(paraFormat.BackColor);
                    shading.ᜁ(paraFormat.ForeColor);
                    shading.ᜀ(paraFormat.TextureStyle);

                    clone.ᜁ(shading);
                    clone.ᜀ(shading);
                }
                break;
            case 52:
                {
                    LineSpacingDescriptor lineSpacing = new LineSpacingDescriptor();
                    // The height comes from value and the rule from paraFormat. Key 53 does the
                    // reverse, so each key keeps the other half of the descriptor from the format.
                    lineSpacing.LineHeight = (short)Math.Round((double)((float)value * 20));
                    lineSpacing.Rule = paraFormat.LineSpacingRule;
                    clone.ᜀ(lineSpacing);
                    break;
                }
            case 53:
                {
                    LineSpacingDescriptor spacingRule = new LineSpacingDescriptor();
                    spacingRule.LineHeight = (short)Math.Round((double)(paraFormat.LineSpacing * 20));
                    spacingRule.Rule = (LineSpacingRule)value;
                    clone.ᜀ(spacingRule);
                    break;
                }
            case 54:
                // The bool is written as 1 or 0. When ᜂ reads back 1 afterwards, the paired value
                // is set to 100, and key 55 does the same with its own pair.
                clone.ᜃ((byte)((bool)value ? 1 : 0));
                if (clone.cwn() == 1)
                    clone.ᜂ((UInt16)100);
                break;
            case 55:
                clone.ᜄ((byte)((bool)value ? 1 : 0));
                if (clone.ᝃ() == 1)
                    clone.ᜆ((UInt16)100);
                break;
            case 56:
                clone.ᜀ((byte)value);
                break;
            case 65:
                clone.cwq((bool)value);
                break;
            case 68:
                clone.ᜃ((Int16)Math.Round((double)((float)value * 20)));
                break;
            case 69:
                clone.ᜊ((Int16)Math.Round((double)((float)value * 20)));
                break;
            case 70:
                clone.ᜍ((Int16)Math.Round((double)((float)value * 20)));
                break;
            case 71:
                clone.ᜌ((bool)value);
                break;
            case 78:
                clone.ᜀ((bool)value);
                break;
            case 80:
                clone.ᜄ((bool)value);
                break;
            case 81:
                clone.ᜊ((bool)value);
                break;
            case 82:
                clone.ᜐ((bool)value);
                break;
            case 85:
                clone.ᜉ((Int16)Math.Round((double)((float)value * 100)));
                break;
            case 86:
                clone.ᜈ((Int16)Math.Round((double)((float)value * 100)));
                break;
            case 87:
                clone.ᜌ((Int16)Math.Round((double)((float)value * 100)));
                break;
            case 88:
                // The TextAlignment is written as its underlying number.
                clone.ᜅ((UInt16)(TextAlignment)value);
                break;
            case 89:
                clone.cwp((bool)value);
                break;
            case 90:
                clone.ᜅ((bool)value);
                break;
            case 1460:
                // Key 1460 unboxes an int, not a float, and passes it on unscaled.
                clone.ᜆ((int)value);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Writes the tab stops into a tab sprm
    /// </summary>
    /// <param name="tabcol">The tab stops</param>
    /// <param name="clone">The sprm source to write to</param>
    private static void WriteTabs(TabCollection tabcol, SprmSource clone)
    {
        bool isSetTabCount = false;
        int setTabCount = 0;
        int delCount = 0;
        int setCount = 0;
        Tab tab;
        // The first pass counts set tabs, meaning those with DeletePosition 0, to size the TabSprm
        // arrays. The second pass fills those arrays in order and fills the delete array with the
        // rest.
        for (int i = 0; i < tabcol.Count; i++)
        {
            if (tabcol[i].DeletePosition == 0)
                setTabCount++;
        }

        TabSprm tabSprm = new TabSprm((byte)setTabCount);
        short[] tabDel = new short[(byte)tabcol.Count - setTabCount];
        for (int i = 0; i < tabcol.Count; i++)
        {
            tab = tabcol[i];

            if (tab.DeletePosition != 0)
            {
                isSetTabCount = true;
                tabDel[delCount++] = (Int16)tab.DeletePosition;
            }
            else
            {
                if (setTabCount > 0)
                {
                    // Positions go back to twentieths of a point, so 36 points gives 720, the
                    // inverse of ReadTabs.
                    tabSprm.ᜈ()[setCount] = (Int16)Math.Round((double)(tab.Position * 20));
                    tabSprm.ᜊ()[setCount] = new TabDescriptor(tab.Justification, tab.TabLeader);
                    setCount++;
                }
            }
        }
        // The delete array is attached only when at least one tab carried a DeletePosition.
        if (isSetTabCount)
            tabSprm.ᜀ(tabDel);

        clone.ᜀ(tabSprm);
    }

    /// <summary>
    /// Trans ForeColor and BackColor, TextureStyle to the sprms.
    /// </summary>
    /// <param name="paraFormat">ParagraphFormat</param>
    /// <param name="clone">The sprm source to write to</param>
    private static void WriteShading(ParagraphFormat paraFormat, SprmSource clone)
    {
        // The three shading values are always written through both setters. When a texture is set,
        // a second ShadingSprm with the same values is written after the first.
        ShadingSprm sprm = new ShadingSprm();
        sprm.ᜀ(paraFormat.BackColor);
        sprm.ᜁ(paraFormat.ForeColor);
        sprm.ᜀ(paraFormat.TextureStyle);

        clone.ᜁ(sprm);
        clone.ᜀ(sprm);

        //TextureStyle\ForeColor
        if (paraFormat.TextureStyle != TextureStyle.TextureNone)
        {
            ShadingSprm textureSprm = new ShadingSprm();
            textureSprm.ᜀ(paraFormat.BackColor);
            textureSprm.ᜁ(paraFormat.ForeColor);
            textureSprm.ᜀ(paraFormat.TextureStyle);

            clone.ᜁ(textureSprm);
            clone.ᜀ(textureSprm);
        }
    }

    /// <summary>
    /// Key 21 replaces the back color and key 32 the fore color. The other color and the texture
    /// come from paraFormat, so each key changes one color. Any other key writes nothing.
    /// </summary>
    private static void WriteShadingColor(Color color, int sprm, ParagraphFormat paraFormat, SprmSource clone)
    {
        switch (sprm)
        {
            case 21:
                {
                    ShadingSprm sprBackColor = new ShadingSprm();
                    sprBackColor.ᜀ(color);
                    sprBackColor.ᜁ(paraFormat.ForeColor);
                    sprBackColor.ᜀ(paraFormat.TextureStyle);

                    clone.ᜁ(sprBackColor);
                    clone.ᜀ(sprBackColor);
                    break;
                }
            case 32:
                {
                    ShadingSprm sprForeColor = new ShadingSprm();
                    sprForeColor.ᜀ(paraFormat.BackColor);
                    sprForeColor.ᜁ(color);
                    sprForeColor.ᜀ(paraFormat.TextureStyle);

                    clone.ᜁ(sprForeColor);
                    clone.ᜀ(sprForeColor);
                    break;
                }
        }
    }

    /// <summary>
    /// Translate Borders to the PAP properties
    /// </summary>
    /// <param name="border"></param>
    /// <param name="clone"></param>
    private static void WriteBorders(Borders border, SprmSource clone)
    {
        // One BorderData is reused for all six sides, and each WriteBorder call resets its fields
        // first. Top, left, bottom and right each go to two setters; horizontal and vertical go to
        // one each.
        BorderData sprm = new BorderData();
        WriteBorder(sprm, border.Top);
        clone.ᜃ(sprm);
        clone.ᜄ(sprm);

        WriteBorder(sprm, border.Left);
        clone.ᜀ(sprm);
        clone.ᜉ(sprm);

        WriteBorder(sprm, border.Bottom);
        clone.ᜂ(sprm);
        clone.ᜇ(sprm);

        WriteBorder(sprm, border.Right);
        clone.ᜆ(sprm);
        clone.ᜅ(sprm);

        WriteBorder(sprm, border.Horizontal);
        clone.ᜈ(sprm);

        WriteBorder(sprm, border.Vertical);
        clone.ᜁ(sprm);
    }
}
