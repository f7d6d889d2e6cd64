/*
 * Reads the attributes of one shape from the writer's current tokenizer and stores them on a
 * FieldElement. WriteShapeAttributes starts from a clone of the base element's attribute set, if
 * one is named, and then walks every attribute the reader yields. The attribute name picks a case
 * through a lazily built static lookup table. Some values are held in locals until the loop ends,
 * because they depend on each other or on objects looked up in the writer's factory. ApplyBorders,
 * ApplyRotation and ApplyLineStyle then finish the set before it is attached to the element.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Has only static members and a private constructor, so it is never instantiated.
/// </summary>
internal class ShapeAttributeWriter
{
    private ShapeAttributeWriter()
    {
    }

    /// <summary>
    /// Works in four phases: seed the attributes from a base element, apply the per-attribute
    /// cases, resolve the deferred values, then attach the set. The reader must be positioned on
    /// the shape's attribute list when this is called, because the loop consumes it.
    /// </summary>
    internal static void WriteShapeAttributes(DocumentWriter writer, FieldElement element)
    {
        // Every BookmarkStart.b call in this method takes this key, so changing it changes every
        // literal in the method, including the table keys.
        int stringKey = 18;
        StreamContentReader reader = writer.CurrentTokenizer();
        ShapeAttributes attributes = new ShapeAttributes();

        // Only a non-empty base reference leads to a lookup. Without one, the attributes start
        // from the empty set created above.
        if (StringHelper.nns(element.fgz()))
        {
            BodyElement2 styleObject = writer.Factory().dfv(element.fgz(), BookmarkStart.b("", stringKey));
            if (styleObject is FieldElement)
            {
                FieldElement baseElement = (FieldElement)styleObject;
                if (baseElement.puc() != null)
                {
                    // Clones the base element's set instead of using it directly, because the loop
                    // below writes into it. Any key inherited this way survives unless a case
                    // overwrites or removes it.
                    attributes = (ShapeAttributes)baseElement.puc().Clone();
                }
            }
        }

        // These locals collect values whose effect depends on other attributes or on factory
        // lookups. They are applied only after the loop, so the order the attributes arrive in
        // does not matter for them.
        string dashStyle = null;
        string borderSpecId = null;
        string primaryAngle = "";
        string secondaryAngle = "";
        string borderBuilderId = null;
        string borderStyle = null;
        ShapeVerticalAlignment verticalAlignment = ShapeVerticalAlignment.None;
        // Seeds key 4097 with Square. It stays so unless the base clone is replaced here or case 3
        // later writes a parsed style.
        attributes.SetAttr(4097, TextWrappingStyle.Square);
        // These three values are read before the loop starts and are passed to
        // ParseTextWrappingStyle in case 3.
        string wrapTypeText = reader.jge(BookmarkStart.b("", stringKey), "");
        string wrapSideText = reader.jge(BookmarkStart.b("", stringKey), "");
        string wrapModeText = reader.jge(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));

        // Each pass handles one attribute. The run, border and font appliers get it first, and a
        // true result means the attribute was consumed and the switch is skipped.
        while (reader.jgo())
        {
            if (DocumentWriter.ApplyRunProperties(reader, element.nqu()))
            {
                continue;
            }
            if (DocumentWriter.ApplyBorderProperties(reader, element.nqt()))
            {
                continue;
            }
            if (DocumentWriter.ApplyFontProperties(reader, element.nqv()))
            {
                continue;
            }

            // A null name is skipped rather than looked up, since TryGetValue would throw on a
            // null key.
            string attributeName = reader.jgd();
            if (attributeName == null)
            {
                continue;
            }

            // The table lives in a static field and is built once, on the first attribute that
            // reaches this point. Later calls reuse it, and each name maps to a case index from 0
            // to 36.
            if (LookupTables.ahvx == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(37);
                table.Add(BookmarkStart.b("", stringKey), 0);
                table.Add(BookmarkStart.b("", stringKey), 1);
                table.Add(BookmarkStart.b("", stringKey), 2);
                table.Add(BookmarkStart.b("", stringKey), 3);
                table.Add(BookmarkStart.b("", stringKey), 4);
                table.Add(BookmarkStart.b("", stringKey), 5);
                table.Add(BookmarkStart.b("", stringKey), 6);
                table.Add(BookmarkStart.b("", stringKey), 7);
                table.Add(BookmarkStart.b("", stringKey), 8);
                table.Add(BookmarkStart.b("", stringKey), 9);
                table.Add(BookmarkStart.b("", stringKey), 10);
                table.Add(BookmarkStart.b("", stringKey), 11);
                table.Add(BookmarkStart.b("", stringKey), 12);
                table.Add(BookmarkStart.b("", stringKey), 13);
                table.Add(BookmarkStart.b("", stringKey), 14);
                table.Add(BookmarkStart.b("", stringKey), 15);
                table.Add(BookmarkStart.b("", stringKey), 16);
                table.Add(BookmarkStart.b("", stringKey), 17);
                table.Add(BookmarkStart.b("", stringKey), 18);
                table.Add(BookmarkStart.b("", stringKey), 19);
                table.Add(BookmarkStart.b("", stringKey), 20);
                table.Add(BookmarkStart.b("", stringKey), 21);
                table.Add(BookmarkStart.b("", stringKey), 22);
                table.Add(BookmarkStart.b("", stringKey), 23);
                table.Add(BookmarkStart.b("", stringKey), 24);
                table.Add(BookmarkStart.b("", stringKey), 25);
                table.Add(BookmarkStart.b("", stringKey), 26);
                table.Add(BookmarkStart.b("", stringKey), 27);
                table.Add(BookmarkStart.b("", stringKey), 28);
                table.Add(BookmarkStart.b("", stringKey), 29);
                table.Add(BookmarkStart.b("", stringKey), 30);
                table.Add(BookmarkStart.b("", stringKey), 31);
                table.Add(BookmarkStart.b("", stringKey), 32);
                table.Add(BookmarkStart.b("", stringKey), 33);
                table.Add(BookmarkStart.b("", stringKey), 34);
                table.Add(BookmarkStart.b("", stringKey), 35);
                table.Add(BookmarkStart.b("", stringKey), 36);
                LookupTables.ahvx = table;
            }

            int attributeIndex;
            // Names missing from the table are ignored silently. Cases 34 to 36 have no switch
            // branch, so they are ignored as well.
            if (!LookupTables.ahvx.TryGetValue(attributeName, out attributeIndex))
            {
                continue;
            }

            switch (attributeIndex)
            {
                case 0:
                case 1:
                    attributes.SetAttr(190, reader.jgf() == BookmarkStart.b("", stringKey));
                    break;

                case 2:
                {
                    // Normalises the text with chained replacements, then trims and splits it on
                    // single spaces. Four values are expected in order, and fewer than four parts
                    // would make the indexing below throw.
                    string margins = reader.jgf().Replace(BookmarkStart.b("", stringKey), "").Replace(BookmarkStart.b("", stringKey), "").Replace(BookmarkStart.b("", stringKey), "").Replace(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey)).Replace(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                    string key = margins.Trim(' ');
                    string[] parts = key.Split(' ');
                    element.pue(UnitConverter3.nss(parts[0]));
                    element.pud(UnitConverter3.nss(parts[1]));
                    element.pug(UnitConverter3.nss(parts[2]));
                    element.puf(UnitConverter3.nss(parts[3]));
                    break;
                }

                case 3:
                    // Both keys come from the same value. The style parse also uses the three
                    // values read before the loop.
                    attributes.SetAttr(4097, DocEnumConverter.ParseTextWrappingStyle(reader.jgf(), wrapTypeText, wrapSideText, wrapModeText));
                    attributes.SetAttr(4098, DocEnumConverter.ParseTextWrappingType(reader.jgf()));
                    break;

                case 4:
                    attributes.SetAttr(911, DocEnumConverter.ParseShapeHorizontalAlignment(reader.jgf()));
                    break;

                case 5:
                    attributes.SetAttr(912, DocEnumConverter.ParseRelativeHorizontalPosition(reader.jgf()));
                    break;

                case 6:
                    // Only records the alignment and drops any key 913 inherited from the base.
                    // Whether 913 is written back is decided after the loop, from key 914.
                    verticalAlignment = DocEnumConverter.ParseShapeVerticalAlignment(reader.jgf());
                    attributes.Remove(913);
                    break;

                case 7:
                    attributes.SetAttr(914, DocEnumConverter.ParseRelativeVerticalPosition(reader.jgf()));
                    break;

                case 8:
                    attributes.SetAttr(459, UnitConverter3.nta(reader.jgf()));
                    break;

                case 9:
                    attributes.SetAttr(448, UnitConverter3.nsu(reader.jgf()));
                    break;

                case 10:
                    attributes.SetAttr(449, UnitConverter3.nsw(reader.jgf()));
                    break;

                case 11:
                    attributes.SetAttr(513, UnitConverter3.nsu(reader.jgf()));
                    break;

                case 12:
                    if (reader.jgf() == BookmarkStart.b("", stringKey))
                    {
                        attributes.SetAttr(574, true);
                    }
                    else if (reader.jgf() == BookmarkStart.b("", stringKey))
                    {
                        attributes.SetAttr(574, false);
                    }
                    break;

                case 13:
                    attributes.SetAttr(516, UnitConverter3.nsw(reader.jgf()));
                    break;

                case 14:
                    attributes.SetAttr(517, UnitConverter3.nta(reader.jgf()));
                    break;

                case 15:
                    attributes.SetAttr(518, UnitConverter3.nta(reader.jgf()));
                    break;

                case 16:
                    attributes.SetAttr(954, reader.jgf() == BookmarkStart.b("", stringKey));
                    break;

                case 17:
                    // Stored for use after the loop as well. GetLineDashing and the forceAll flag
                    // of ApplyBorders both read it.
                    dashStyle = reader.jgf();
                    if (dashStyle != null)
                    {
                        if (dashStyle == BookmarkStart.b("", stringKey))
                        {
                            attributes.SetAttr(508, false);
                        }
                        else if (dashStyle == BookmarkStart.b("", stringKey))
                        {
                            attributes.SetAttr(508, true);
                        }
                    }
                    break;

                case 18:
                    // Stored as an id that is resolved to a BorderSpec through the factory after
                    // the loop.
                    borderSpecId = UnitConverter3.nti(reader.jgf());
                    break;

                case 19:
                    DocEnumConverter.ApplyBorderStyle(writer, reader.jgf(), attributes, true);
                    break;

                case 20:
                    DocEnumConverter.ApplyBorderStyle(writer, reader.jgf(), attributes, false);
                    break;

                case 21:
                    // Writes key 385 only when it is absent, so a base value or an earlier case 22
                    // wins. Case 22 always overwrites. ApplyLineStyle can still replace 385 later
                    // from the border builder.
                    if (attributes.dbf(385) == null)
                    {
                        attributes.SetAttr(385, UnitConverter3.nsu(reader.jgf()));
                    }
                    break;

                case 22:
                    attributes.SetAttr(385, UnitConverter3.nsu(reader.jgf()));
                    break;

                case 23:
                    attributes.SetAttr(647, UnitConverter3.nsu(reader.jgf()));
                    break;

                case 24:
                    borderBuilderId = reader.jgf();
                    break;

                case 25:
                    borderStyle = reader.jgf();
                    break;

                case 26:
                    // Cases 26 and 27 both write key 386 with different converters, so whichever
                    // arrives last wins.
                    attributes.SetAttr(386, UnitConverter3.nsy(reader.jgf()));
                    break;

                case 27:
                    attributes.SetAttr(386, UnitConverter3.nsw(reader.jgf()));
                    break;

                case 28:
                    attributes.SetAttr(265, UnitConverter3.nsx(reader.jgf()));
                    break;

                case 29:
                    attributes.SetAttr(264, UnitConverter3.nsv(reader.jgf()));
                    break;

                case 30:
                    if (reader.jgf() == BookmarkStart.b("", stringKey))
                    {
                        attributes.SetAttr(317, true);
                    }
                    else if (reader.jgf() == BookmarkStart.b("", stringKey))
                    {
                        attributes.SetAttr(318, true);
                    }
                    break;

                case 31:
                    // Angles are kept as text and applied after the loop by ApplyRotation, the
                    // first one with the primary keys.
                    primaryAngle = reader.jgf();
                    break;

                case 32:
                    secondaryAngle = reader.jgf();
                    break;

                case 33:
                    attributes.SetAttr(133, reader.jgf() == BookmarkStart.b("", stringKey) ? (FlagValue)2 : (FlagValue)0);
                    break;
            }
        }

        // Key 913 is written only when key 914 is absent or is not Line. For example, if 914 is
        // Line and case 6 removed 913, the element ends up with no 913 at all.
        object relativeVertical = attributes.dbf(914);
        if (relativeVertical == null || (RelativeVerticalPosition)relativeVertical != RelativeVerticalPosition.Line)
        {
            attributes.SetAttr(913, verticalAlignment);
        }

        // A null or unknown id gives null through the as-cast, and GetLineDashing then receives
        // only the dash text.
        BorderSpec borderSpec = writer.Factory().dfv(borderSpecId, (string)null, false, false) as BorderSpec;
        LineDashing lineDashing = DocEnumConverter.GetLineDashing(dashStyle, borderSpec);
        // Solid dashing is not stored, so a solid result leaves any inherited key 462 in place.
        if (lineDashing != LineDashing.Solid)
        {
            attributes.SetAttr(462, lineDashing);
        }

        // Key 471 is set only when the spec exists and its text is non-empty. The first literal
        // match gives type 0, and any other non-empty text gives type 2.
        if (borderSpec != null)
        {
            if (borderSpec.ujp() == BookmarkStart.b("", stringKey))
            {
                attributes.SetAttr(471, (BorderType2)0);
            }
            else if (StringHelper.nns(borderSpec.ujp()))
            {
                attributes.SetAttr(471, (BorderType2)2);
            }
        }

        // Borders run after the loop so they see the element's final border and margin values. The
        // dash text decides whether all four sides are written.
        ApplyBorders(attributes, (ContinuousBreak)element, dashStyle != BookmarkStart.b("", stringKey));
        ApplyRotation(primaryAngle, attributes, true);
        ApplyRotation(secondaryAngle, attributes, false);
        // Resolved the same way as the border spec. A missing id leaves the builder null, which
        // ApplyLineStyle allows for.
        BorderBuilder borderBuilder = writer.Factory().dfv(borderBuilderId, (string)null, false, false) as BorderBuilder;
        ApplyLineStyle(attributes, borderStyle, borderBuilder);

        // The element keeps its previous attributes when the set ends up empty.
        if (attributes.Count > 0)
        {
            element.pud(attributes);
        }
    }

    /// <summary>
    /// A null code changes nothing. One literal code sets key 443 to false and stops. Any other
    /// code sets 443 to true and stores a parsed style. The builder's own values are copied only
    /// when the code passes the check below and a builder exists.
    /// </summary>
    private static void ApplyLineStyle(ShapeAttributes attributes, string styleCode, BorderBuilder builder)
    {
        int stringKey = 3;
        if (styleCode == null)
        {
            return;
        }
        if (styleCode == BookmarkStart.b("", stringKey))
        {
            attributes.SetAttr(443, false);
            return;
        }

        attributes.SetAttr(443, true);
        attributes.SetAttr(384, DocEnumConverter.ParseBorderStyleCode(styleCode, builder));
        if (styleCode != BookmarkStart.b("", stringKey) || builder == null)
        {
            return;
        }

        // Each builder field is copied only when it is non-empty, so empty fields keep the values
        // the main loop set.
        if (StringHelper.nns(builder.abrs()))
        {
            attributes.SetAttr(385, UnitConverter3.nsu(builder.abrs()));
        }
        if (StringHelper.nns(builder.abrv()))
        {
            attributes.SetAttr(387, UnitConverter3.nsu(builder.abrv()));
        }
        if (StringHelper.nns(builder.abrt()))
        {
            attributes.SetAttr(386, UnitConverter3.nsw(builder.abrt()));
        }
        if (StringHelper.nns(builder.abrq()))
        {
            attributes.SetAttr(388, UnitConverter3.nsw(builder.abrq()));
        }
        if (StringHelper.nns(builder.abrp()))
        {
            attributes.SetAttr(397, UnitConverter3.nsz(builder.abrp()));
        }
        if (StringHelper.nns(builder.abrr()))
        {
            attributes.SetAttr(398, UnitConverter3.nsz(builder.abrr()));
        }
        if (StringHelper.nns(builder.abro()))
        {
            // Stored at one tenth of the converted value, for example 150 becomes 15.
            attributes.SetAttr(395, UnitConverter3.nsh(builder.abro()) / 10);
        }
        if (builder.abrn() == BookmarkStart.b("", stringKey))
        {
            attributes.SetAttr(396, -1);
        }
        if (builder.abrn() == BookmarkStart.b("", stringKey))
        {
            attributes.SetAttr(396, 100);
        }
    }

    /// <summary>
    /// The primary flag picks the key pair, 466 and 464 for the primary angle or 468 and 465 for
    /// the secondary one. Empty text changes nothing.
    /// </summary>
    private static void ApplyRotation(string angleText, ShapeAttributes attributes, bool primary)
    {
        if (!StringHelper.nns(angleText))
        {
            return;
        }

        int angle = UnitConverter3.ntd(angleText);
        int sizeKey = primary ? 466 : 468;
        int anchorKey = primary ? 464 : 465;

        // Only six values have an effect, and any other angle is ignored. For example, 315 sets
        // the anchor kind to 5 and the size to 1, while 210 sets only the size to 1.
        switch (angle)
        {
            case 140:
                attributes.SetAttr(sizeKey, (AttrSize)0);
                break;

            case 210:
                attributes.SetAttr(sizeKey, (AttrSize)1);
                break;

            case 245:
                attributes.SetAttr(anchorKey, (AnchorKind2)5);
                attributes.SetAttr(sizeKey, (AttrSize)0);
                break;

            case 315:
                attributes.SetAttr(anchorKey, (AnchorKind2)5);
                attributes.SetAttr(sizeKey, (AttrSize)1);
                break;

            case 350:
                attributes.SetAttr(sizeKey, (AttrSize)2);
                break;

            case 420:
                attributes.SetAttr(anchorKey, (AnchorKind2)5);
                attributes.SetAttr(sizeKey, (AttrSize)2);
                break;
        }
    }

    /// <summary>
    /// A side is written when its border has a non-zero krj value, when forceAll is true, or when
    /// its paired margin is non-zero. A null border with a zero margin and no forcing is skipped.
    /// </summary>
    private static void ApplyBorders(ShapeAttributes attributes, ContinuousBreak source, bool forceAll)
    {
        BorderSet2 borders = source.nqu();
        BorderMargins margins = source.nqv();
        source.nqt();

        // With forceAll true, the side is written even when its border is null, and the null
        // border is passed on to kri.
        if ((borders.Top != null && (int)borders.Top.krj() != 0) || forceAll || margins.Top != 0d)
        {
            ParagraphConverter.WriteBorder(attributes.Borders().Top, BorderFactory.kri(borders.Top, margins.Top, 0));
        }

        if ((borders.Bottom != null && (int)borders.Bottom.krj() != 0) || forceAll || margins.Left != 0d)
        {
            ParagraphConverter.WriteBorder(attributes.Borders().Bottom, BorderFactory.kri(borders.Bottom, margins.Left, 0));
        }

        if ((borders.Left != null && (int)borders.Left.krj() != 0) || forceAll || margins.Bottom != 0d)
        {
            ParagraphConverter.WriteBorder(attributes.Borders().Left, BorderFactory.kri(borders.Left, margins.Bottom, 0));
        }

        if ((borders.Right != null && (int)borders.Right.krj() != 0) || forceAll || margins.Right != 0d)
        {
            ParagraphConverter.WriteBorder(attributes.Borders().Right, BorderFactory.kri(borders.Right, margins.Right, 0));
        }
    }
}
