/*
 * Reads a run's character formatting from a document reader into a CharacterFormat.
 * ApplyRunProperties loops over child items, and ApplyRunAttributes handles each one. It looks up
 * the item's name in a shared name-to-id table that is built on first use and then stores the
 * parsed value under a numeric attribute key through SetAttr. Compound items are handed to small
 * helpers that loop over their attributes. Items with no name, or names not in the table, go to
 * TrySkipElement, and if that declines, reader.jht() is called instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Formatting;

internal class RunFormatApplier
{
    /// <summary>
    /// The private constructor blocks instances, so every member is used through the class itself.
    /// </summary>
    private RunFormatApplier()
    {
    }

    /// <summary>
    /// Calls ApplyRunAttributes once for each pass of the loop, as long as reader.jht reports
    /// another item at the current nesting. Each call works on whatever item the reader is
    /// positioned at.
    /// </summary>
    internal static void ApplyRunProperties(DocumentContext4 context, CharacterFormat format)
    {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jht(BookmarkStart.b("", 8)))
        {
            ApplyRunAttributes(context, format);
        }
    }

    /// <summary>
    /// Dispatches on the current item's name, and each recognised case returns right after it
    /// writes its value. Only a null name or a name missing from the table reaches the fallback at
    /// the end.
    /// </summary>
    internal static void ApplyRunAttributes(DocumentContext4 context, CharacterFormat format)
    {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        string name = reader.jhl();
        int id;
        if (name != null)
        {
            // The table lives in a static field, so it is filled only on the first call that finds
            // it null, and every later call reuses it. The capacity of 43 matches the ids 0
            // through 42 handled by the switch.
            if (LookupTables.ahxb == null)
            {
                LookupTables.ahxb = new Dictionary<string, int>(43)
                {
                    { BookmarkStart.b("", 15), 0 },
                    { BookmarkStart.b("", 15), 1 },
                    { BookmarkStart.b("", 15), 2 },
                    { BookmarkStart.b("", 15), 3 },
                    { BookmarkStart.b("", 15), 4 },
                    { BookmarkStart.b("", 15), 5 },
                    { BookmarkStart.b("", 15), 6 },
                    { BookmarkStart.b("", 15), 7 },
                    { BookmarkStart.b("", 15), 8 },
                    { BookmarkStart.b("", 15), 9 },
                    { BookmarkStart.b("", 15), 10 },
                    { BookmarkStart.b("", 15), 11 },
                    { BookmarkStart.b("", 15), 12 },
                    { BookmarkStart.b("", 15), 13 },
                    { BookmarkStart.b("", 15), 14 },
                    { BookmarkStart.b("", 15), 15 },
                    { BookmarkStart.b("", 15), 16 },
                    { BookmarkStart.b("", 15), 17 },
                    { BookmarkStart.b("", 15), 18 },
                    { BookmarkStart.b("", 15), 19 },
                    { BookmarkStart.b("", 15), 20 },
                    { BookmarkStart.b("", 15), 21 },
                    { BookmarkStart.b("", 15), 22 },
                    { BookmarkStart.b("", 15), 23 },
                    { BookmarkStart.b("", 15), 24 },
                    { BookmarkStart.b("", 15), 25 },
                    { BookmarkStart.b("", 15), 26 },
                    { BookmarkStart.b("", 15), 27 },
                    { BookmarkStart.b("", 15), 28 },
                    { BookmarkStart.b("", 15), 29 },
                    { BookmarkStart.b("", 15), 30 },
                    { BookmarkStart.b("", 15), 31 },
                    { BookmarkStart.b("", 15), 32 },
                    { BookmarkStart.b("", 15), 33 },
                    { BookmarkStart.b("", 15), 34 },
                    { BookmarkStart.b("", 15), 35 },
                    { BookmarkStart.b("", 15), 36 },
                    { BookmarkStart.b("", 15), 37 },
                    { BookmarkStart.b("", 15), 38 },
                    { BookmarkStart.b("", 15), 39 },
                    { BookmarkStart.b("", 15), 40 },
                    { BookmarkStart.b("", 15), 41 },
                    { BookmarkStart.b("", 15), 42 }
                };
            }

            if (LookupTables.ahxb.TryGetValue(name, out id))
            {
                switch (id)
                {
                    case 0:
                    {
                        // The raw value is used as a key into the context's StyleNameIds. The
                        // style name is assigned only when that key is present, so an unknown key
                        // leaves CharStyleName unchanged.
                        string styleKey = reader.ReadValue();
                        if (context.__n5feceb66ffc86f38d952786c().StyleNameIds.ContainsKey(styleKey))
                        {
                            format.CharStyleName = context.__n5feceb66ffc86f38d952786c().StyleNameIds[styleKey];
                        }
                        return;
                    }
                    case 1:
                        ReadFonts(format, reader);
                        return;
                    case 2:
                        // ReadFonts also writes attribute 230, and it does so without any guard.
                        // This case writes it only while format.ajqj(230) is false, so it never
                        // replaces a value that ajqj reports.
                        if (!format.ajqj(230))
                        {
                            format.SetAttr(230, reader.ReadValue());
                        }
                        return;
                    // Cases 3 to 18, like 33, 34 and 39 below, each store the reader's on/off
                    // result unchanged under their own attribute key.
                    case 3:
                        format.SetAttr(60, reader.ReadOnOff());
                        return;
                    case 4:
                        format.SetAttr(250, reader.ReadOnOff());
                        return;
                    case 5:
                        format.SetAttr(70, reader.ReadOnOff());
                        return;
                    case 6:
                        format.SetAttr(260, reader.ReadOnOff());
                        return;
                    case 7:
                        format.SetAttr(120, reader.ReadOnOff());
                        return;
                    case 8:
                        format.SetAttr(110, reader.ReadOnOff());
                        return;
                    case 9:
                        format.SetAttr(80, reader.ReadOnOff());
                        return;
                    case 10:
                        format.SetAttr(300, reader.ReadOnOff());
                        return;
                    case 11:
                        format.SetAttr(90, reader.ReadOnOff());
                        return;
                    case 12:
                        format.SetAttr(100, reader.ReadOnOff());
                        return;
                    case 13:
                        format.SetAttr(170, reader.ReadOnOff());
                        return;
                    case 14:
                        format.SetAttr(180, reader.ReadOnOff());
                        return;
                    case 15:
                        format.SetAttr(440, reader.ReadOnOff());
                        return;
                    case 16:
                        format.SetAttr(130, reader.ReadOnOff());
                        return;
                    case 17:
                        format.SetAttr(330, reader.ReadOnOff());
                        return;
                    case 18:
                        format.SetAttr(132, reader.ReadOnOff());
                        return;
                    case 19:
                    {
                        // A null value leaves attribute 160 unset. Any other value goes through
                        // MeasureConverter.dip before it is stored.
                        string measure = reader.ReadValue();
                        if (measure != null)
                        {
                            format.SetAttr(160, MeasureConverter.dip(measure));
                        }
                        return;
                    }
                    case 20:
                    {
                        // The integer is stored divided by 20, so a value of 40 becomes 2.
                        float spacing = reader.ReadInt();
                        if (spacing != float.MaxValue)
                        {
                            format.SetAttr(150, spacing / 20f);
                        }
                        return;
                    }
                    case 21:
                    {
                        string scale = reader.ReadValue();
                        if (!string.IsNullOrEmpty(scale))
                        {
                            // One substring is removed first, and the remainder must parse as an
                            // invariant-culture Int16. For example, "150" is stored as 150, while
                            // a non-integer or anything beyond 32767 makes short.Parse throw.
                            short scaleValue = short.Parse(scale.Replace(BookmarkStart.b("", 15), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
                            format.SetAttr(290, scaleValue);
                        }
                        return;
                    }
                    case 22:
                    {
                        // The integer is turned into a string and parsed back as a float, then
                        // halved, so 21 becomes 10.5.
                        int halfPoints = reader.ReadInt();
                        format.SetAttr(220, float.Parse(halfPoints.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                        return;
                    }
                    case 23:
                        // This case halves the integer directly with float division, so 7 becomes
                        // 3.5 rather than 3.
                        format.SetAttr(200, reader.ReadInt() / 2f);
                        return;
                    case 24:
                    {
                        // A null value is skipped. Otherwise the string is parsed with
                        // NumberStyles.Number under the invariant culture and halved, so "21"
                        // becomes 10.5, and malformed text throws.
                        string size = reader.ReadValue();
                        if (size != null)
                        {
                            format.SetAttr(190, float.Parse(size, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                        }
                        return;
                    }
                    case 25:
                    {
                        // This is the same parse-and-halve rule as case 24, but the result is
                        // stored under attribute 350.
                        string complexSize = reader.ReadValue();
                        if (complexSize != null)
                        {
                            format.SetAttr(350, float.Parse(complexSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                        }
                        return;
                    }
                    case 26:
                    {
                        // A result equal to Color.Empty is treated as no color, so attribute 20
                        // keeps whatever it held before.
                        Color color = LocaleParser.wyz(reader.ReadValue());
                        if (color != Color.Empty)
                        {
                            format.SetAttr(20, color);
                        }
                        return;
                    }
                    case 27:
                        ReadUnderline(format, reader);
                        return;
                    case 28:
                        format.SetAttr(310, LocaleParser.wyx(reader.ReadValue()));
                        return;
                    case 29:
                        // The border data is read into the existing format.Border object in place,
                        // and no attribute is set through SetAttr.
                        reader.ReadShadowBorder(format.Border);
                        return;
                    case 30:
                        format.SetAttr(370, reader.ReadShadingProperties());
                        return;
                    case 31:
                        // The item is consumed through reader.jht() and nothing is stored on the
                        // format.
                        reader.jht();
                        return;
                    case 32:
                        format.SetAttr(210, LocaleParser.wza(reader.ReadValue()));
                        return;
                    case 33:
                        format.SetAttr(265, reader.ReadOnOff());
                        return;
                    case 34:
                        format.SetAttr(268, reader.ReadOnOff());
                        return;
                    case 35:
                        format.SetAttr(770, LocaleParser.wyr(reader.ReadValue()));
                        return;
                    case 36:
                        ReadSymbol(format, reader);
                        return;
                    case 37:
                        ReadLanguage(format, reader);
                        return;
                    case 38:
                        ReadEastAsianLayout(format, reader);
                        return;
                    case 39:
                        format.SetAttr(10, reader.ReadOnOff());
                        return;
                    case 40:
                        // Control goes to reader.Finish(), and the format is not touched here.
                        reader.Finish();
                        return;
                    case 41:
                        // All the handling for this name is left to AttributeWriter.ltv, which
                        // gets both the format and the context.
                        AttributeWriter.ltv(format, context);
                        return;
                    case 42:
                    {
                        // Grid span applies only when the parent object of the context's current
                        // object is a TableCell, and otherwise the value is not read. The integer
                        // is narrowed to short before it is assigned.
                        TableCell tableCell = context.__n785f3ec7eb32f30b90cd0fcf().ParentObject as TableCell;
                        if (tableCell != null)
                        {
                            tableCell.CellFormat.GridSpan = (short)reader.ReadInt();
                        }
                        return;
                    }
                }
            }
        }

        // This point is reached only for a null name or a name missing from the table. If
        // TrySkipElement declines, reader.jht() still advances past the item.
        if (!TrySkipElement(context, format))
        {
            reader.jht();
        }
    }

    /// <summary>
    /// Acts only when the context is a DocumentLoader2 whose abhi() returns true. It then calls jhl
    /// and jht and returns true; in every other case it returns false and reads nothing.
    /// </summary>
    private static bool TrySkipElement(DocumentContext4 context, CharacterFormat format)
    {
        DocumentLoader2 loader = context as DocumentLoader2;
        if (loader == null || !loader.abhi())
        {
            return false;
        }

        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        reader.jhl();
        reader.jht();
        return true;
    }

    /// <summary>
    /// A fresh ShapeState is filled from the item's attributes and always assigned to FarEastLayout
    /// after the loop. Any earlier layout is replaced, even when no attribute name matched.
    /// </summary>
    private static void ReadEastAsianLayout(CharacterFormat format, DocumentReader reader)
    {
        ShapeState layout = new ShapeState();
        // The loop runs while jhw() reports another attribute. Null names are skipped, and names
        // that match none of the branches are ignored.
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 17))
            {
                layout.setZOrder(reader.jho());
            }
            else if (name == BookmarkStart.b("", 17))
            {
                layout.setIsHidden(reader.ReadShadowFlag());
            }
            else if (name == BookmarkStart.b("", 17))
            {
                layout.setIsGroup(reader.ReadShadowFlag());
            }
            else if (name == BookmarkStart.b("", 17))
            {
                layout.setIsLocked(reader.ReadShadowFlag());
            }
            else if (name == BookmarkStart.b("", 17))
            {
                // The raw attribute value goes through LocaleParser.wys before it is passed to
                // setLayout.
                layout.setLayout(LocaleParser.wys(reader.jhn()));
            }
        }

        format.FarEastLayout = layout;
    }

    /// <summary>
    /// Four branches store the attribute text as-is under keys 230, 240, 235 and 270, but only when
    /// Utilities.IsNonEmptyString accepts the value. The fifth branch always stores the
    /// LocaleParser.wyu result under 400.
    /// </summary>
    private static void ReadFonts(CharacterFormat format, DocumentReader reader)
    {
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 12))
            {
                // The value is fetched once for the check and fetched again for storing.
                if (Utilities.IsNonEmptyString(reader.jhn()))
                {
                    format.SetAttr(230, reader.jhn());
                }
            }
            else if (name == BookmarkStart.b("", 12))
            {
                if (Utilities.IsNonEmptyString(reader.jhn()))
                {
                    format.SetAttr(240, reader.jhn());
                }
            }
            else if (name == BookmarkStart.b("", 12))
            {
                if (Utilities.IsNonEmptyString(reader.jhn()))
                {
                    format.SetAttr(235, reader.jhn());
                }
            }
            else if (name == BookmarkStart.b("", 12))
            {
                if (Utilities.IsNonEmptyString(reader.jhn()))
                {
                    format.SetAttr(270, reader.jhn());
                }
            }
            else if (name == BookmarkStart.b("", 12))
            {
                format.SetAttr(400, LocaleParser.wyu(reader.jhn()));
            }
        }
    }

    /// <summary>
    /// Attribute 140 gets the LocaleParser.wyy conversion of the value, and attribute 450 gets the
    /// MeasureConverter.dip conversion. Attributes with other names are ignored.
    /// </summary>
    private static void ReadUnderline(CharacterFormat format, DocumentReader reader)
    {
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 2))
            {
                format.SetAttr(140, LocaleParser.wyy(reader.jhn()));
            }
            else if (name == BookmarkStart.b("", 2))
            {
                format.SetAttr(450, MeasureConverter.dip(reader.jhn()));
            }
        }
    }

    /// <summary>
    /// Attribute 470 gets the first character of the value, after the non-empty check has made sure
    /// there is one. Attribute 460 gets the LocaleParser.wyq result.
    /// </summary>
    private static void ReadSymbol(CharacterFormat format, DocumentReader reader)
    {
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 10))
            {
                if (Utilities.IsNonEmptyString(reader.jhn()))
                {
                    format.SetAttr(470, reader.jhn()[0]);
                }
            }
            else if (name == BookmarkStart.b("", 10))
            {
                format.SetAttr(460, LocaleParser.wyq(reader.jhn()));
            }
        }
    }

    /// <summary>
    /// Each of the three recognised attributes is parsed with LocaleParser.wyq with false as the
    /// second argument. The result is narrowed to short and stored under 380, 390 or 340.
    /// </summary>
    private static void ReadLanguage(CharacterFormat format, DocumentReader reader)
    {
        // This flag records whether any language attribute was matched. If none matched, for
        // example when every name was null or unknown, attribute 380 is set to 0 after the loop.
        bool hasLanguage = false;
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", 2))
            {
                format.SetAttr(380, (short)LocaleParser.wyq(reader.jhn(), false));
                hasLanguage = true;
            }
            else if (name == BookmarkStart.b("", 2))
            {
                format.SetAttr(390, (short)LocaleParser.wyq(reader.jhn(), false));
                hasLanguage = true;
            }
            else if (name == BookmarkStart.b("", 2))
            {
                format.SetAttr(340, (short)LocaleParser.wyq(reader.jhn(), false));
                hasLanguage = true;
            }
        }

        if (!hasLanguage)
        {
            format.SetAttr(380, (short)0);
        }
    }
}
