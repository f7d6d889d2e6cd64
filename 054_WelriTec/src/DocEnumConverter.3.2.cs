internal partial class DocEnumConverter
{
    /// <summary>
    /// Reads the dash setting stored under property 462 in the shape's property set and builds a
    /// FrameItem for it through CreateStyleNode, tagged with the given index. If the shape has no
    /// value for 462, the method returns a blank FrameItem with nothing set, so callers always get
    /// a non-null result. Each dash style passes its own mix of strings and nulls for the third,
    /// fourth and fifth parts. The first, second and sixth parts are supplied in every branch.
    /// </summary>
    internal static FrameItem BuildStyleTree(WelriTec.Fields.Shape.ShapeBase shape, int index)
    {
        FrameItem item = new FrameItem();

        // Without this guard, GetValue would be read for a property the shape does not carry.
        // Leaving the item blank keeps the result non-null.
        if (!shape.ShapePr.HasValue(462))
        {
            return item;
        }

        // Any LineDashing value that no case names, including Solid, falls to the default branch.
        // That branch uses the same null pattern as DotGEL.
        switch ((WelriTec.LineDashing)shape.ShapePr.GetValue(462))
        {
            // For Dash, part3 is supplied while part4 and part5 are left null.
            case WelriTec.LineDashing.Dash:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    null,
                    null,
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            // For Dot, the pattern is the reverse of Dash: part3 is null while part4 and part5 are
            // supplied.
            case WelriTec.LineDashing.Dot:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    null,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            // DashDot and DashDotDot supply all six parts, so no setter receives null.
            case WelriTec.LineDashing.DashDot:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            case WelriTec.LineDashing.DashDotDot:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            // DotGEL supplies only part1, part2 and part6, so part3 to part5 are all null.
            case WelriTec.LineDashing.DotGEL:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    null,
                    null,
                    null,
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            // DashGEL uses the same null pattern as Dash: part3 supplied, part4 and part5 null.
            case WelriTec.LineDashing.DashGEL:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    null,
                    null,
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            // LongDashGEL, DashDotGEL and LongDashDotDotGEL each supply all six parts.
            case WelriTec.LineDashing.LongDashGEL:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            case WelriTec.LineDashing.DashDotGEL:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            // LongDashDotGEL supplies part3 and part4 but leaves part5 null.
            case WelriTec.LineDashing.LongDashDotGEL:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    null,
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            case WelriTec.LineDashing.LongDashDotDotGEL:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
            // The fallback for every unlisted style keeps only part1, part2 and part6, matching
            // DotGEL.
            default:
                item = CreateStyleNode(WelriTec.Collections.ColumnCollection.b("", 18), index,
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    WelriTec.Collections.ColumnCollection.b("", 18),
                    null,
                    null,
                    null,
                    WelriTec.Collections.ColumnCollection.b("", 18)
                    );
                break;
        }

        return item;
    }


    /// <summary>
    /// Builds one FrameItem from a name, an index and six parts. The name and the index are passed
    /// as format arguments 0 and 1, and the resulting string goes to iut. The six parts then go one
    /// by one, in order, to iuv, rhq, rhp, rhn, rhr and rhs. Null parts are handed to their setters
    /// as null; this method applies no default to them.
    /// </summary>
    private static FrameItem CreateStyleNode(string name, int index, string part1, string part2, string part3, string part4, string part5, string part6)
    {
        FrameItem item = new FrameItem();
        item.iut(string.Format(WelriTec.Collections.ColumnCollection.b("", 16),
            name,
            index)
            );

        item.iuv(part1);
        item.rhq(part2);
        item.rhp(part3);
        item.rhn(part4);
        item.rhr(part5);
        item.rhs(part6);
        return item;
    }

    /// <summary>
    /// Returns the value wrapped by the format string when StringHelper.gnq returns true for it,
    /// and an empty string otherwise. A skipped part therefore adds nothing to the joined key built
    /// in ParseDashStyle, rather than adding a null.
    /// </summary>
    private static string FormatOptionalValue(string value)
    {
        if (StringHelper.gnq(value))
        {
            return string.Format(WelriTec.Collections.ColumnCollection.b("", 13),
                value
                );

        }

        return "";
    }

    /// <summary>
    /// Maps a kind string and a FrameItem back to a LineDashing value. Every early exit returns
    /// Solid, as do a null item, a null formatted key, a key that is not in the table and an index
    /// outside 0 to 15.
    /// </summary>
    internal static WelriTec.LineDashing ParseDashStyle(string kind, FrameItem item)
    {
        if (kind == WelriTec.Collections.ColumnCollection.b("", 10))
        {
            return WelriTec.LineDashing.Solid;
        }

        if (!(kind == WelriTec.Collections.ColumnCollection.b("", 10)))
        {
            return WelriTec.LineDashing.Solid;
        }

        if (item == null)
        {
            return WelriTec.LineDashing.Solid;
        }

        // The five parts are read in the order rhp, rhq, rhr, rho, rhs. Each one goes through
        // FormatOptionalValue, and the results fill slots 0 to 4 of the format. The lookup keys
        // match only text built in this order, so reordering the array changes which key is
        // produced.
        string format = WelriTec.Collections.ColumnCollection.b("", 10);
        object[] array = new object[5];
        array[0] = FormatOptionalValue(item.rhp());
        array[1] = FormatOptionalValue(item.rhq());
        array[2] = FormatOptionalValue(item.rhr());
        array[3] = FormatOptionalValue(item.rho());
        // Trim here applies only to the last formatted part. It removes leading and trailing
        // whitespace from that part alone, not from the whole joined text.
        array[4] = FormatOptionalValue(item.rhs()).Trim();
        string text = string.Format(format, array);

        if (text == null)
        {
            return WelriTec.LineDashing.Solid;
        }

        // The key table is built once, on first use, and stored in the static LookupTables.afuy so
        // that later calls reuse it. It maps sixteen keys to the indexes 0 through 15, and its
        // capacity of 16 matches that count.
        if (LookupTables.afuy == null)
        {
            var d = new System.Collections.Generic.Dictionary<string, int>(16);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 0);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 1);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 2);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 3);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 4);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 5);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 6);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 7);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 8);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 9);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 10);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 11);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 12);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 13);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 14);
            d.Add(WelriTec.Collections.ColumnCollection.b("", 10), 15);
            LookupTables.afuy = d;
        }

        int num;
        // A key that is not in the table returns Solid, so an unrecognised combination of parts
        // never throws here.
        if (!LookupTables.afuy.TryGetValue(text, out num))
        {
            return WelriTec.LineDashing.Solid;
        }

        // Several indexes share one style. Indexes 5, 6, 11, 12, 14 and 15 give Dash; 3, 9, 10 and
        // 13 give Dot; 0, 2, 7 and 8 give DashDotDot; 1 gives LongDashGEL; and 4 gives
        // LongDashDotGEL. For example, a key stored with index 13 returns Dot.
        switch (num)
        {
            case 0:
                return WelriTec.LineDashing.DashDotDot;
            case 1:
                return WelriTec.LineDashing.LongDashGEL;
            case 2:
                return WelriTec.LineDashing.DashDotDot;
            case 3:
                return WelriTec.LineDashing.Dot;
            case 4:
                return WelriTec.LineDashing.LongDashDotGEL;
            case 5:
            case 6:
                return WelriTec.LineDashing.Dash;
            case 7:
            case 8:
                return WelriTec.LineDashing.DashDotDot;
            case 9:
            case 10:
                return WelriTec.LineDashing.Dot;
            case 11:
            case 12:
                return WelriTec.LineDashing.Dash;
            case 13:
                return WelriTec.LineDashing.Dot;
            case 14:
            case 15:
                return WelriTec.LineDashing.Dash;
            default:
                return WelriTec.LineDashing.Solid;
        }
    }

    /// <summary>
    /// Resolves an arrow description from the value through the context, then writes the arrow type
    /// to attribute 464 for the start of the line or 465 for the end. The isStart flag picks every
    /// attribute id this method writes, so one call touches only one end of the line.
    /// </summary>
    internal static void ApplyArrowHeads(DocumentContext3 context, string value, ShapeAttributes attributes, bool isStart)
    {
        // The explicit cast throws if adzo returns an object that is not an ArrowInfo. A null
        // result instead reaches the return just below.
        ArrowInfo arrowInfo = (ArrowInfo)context.syz().adzo(ValueConverter3.aebt(value),
            null, false, false
            );

        // When no arrow info is found, the method returns without writing any attribute, so
        // earlier arrow settings for that end stay as they were.
        if (arrowInfo == null)
        {
            return;
        }

        // This default means that a key missing from the table, or an index no case handles, still
        // writes Arrow at the end of the method.
        WelriTec.Fields.Shape.ArrowType arrowType = WelriTec.Fields.Shape.ArrowType.Arrow;

        // The lookup key is formed from the two arrow info values vdf and vdg, passed as format
        // arguments 0 and 1.
        string text = string.Format(WelriTec.Collections.ColumnCollection.b("", 1), arrowInfo.vdf(),
            arrowInfo.vdg()
            );

        if (text != null)
        {
            // Like afuy, this table is built once, on first use, and cached in LookupTables.afuz.
            // It holds twelve keys mapped to the indexes 0 through 11.
            if (LookupTables.afuz == null)
            {
                var dictionary = new System.Collections.Generic.Dictionary<string, int>(12);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 0);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 1);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 2);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 3);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 4);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 5);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 6);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 7);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 8);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 9);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 10);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("", 1), 11);
                LookupTables.afuz = dictionary;
            }

            int num;
            if (LookupTables.afuz.TryGetValue(text, out num))
            {
                // Indexes 0 to 5 keep Arrow, 6 and 7 give Diamond, 8 and 9 give Oval, 10 gives
                // Open and 11 gives Stealth.
                switch (num)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        arrowType = WelriTec.Fields.Shape.ArrowType.Arrow;
                        break;
                    case 6:
                    case 7:
                        arrowType = WelriTec.Fields.Shape.ArrowType.Diamond;
                        break;
                    // Only index 8 also sets the arrow length to Short and the width to Wide,
                    // using 467 and 466 for the start or 469 and 468 for the end. Index 9 gives
                    // the same Oval type but leaves length and width untouched.
                    case 8:
                        attributes.SetAttr(isStart ? 467 : 469,
                            WelriTec.StrokeArrowLength.Short
                            );
                        attributes.SetAttr(isStart ? 466 : 468,
                            WelriTec.StrokeArrowWidth.Wide
                            );
                        arrowType = WelriTec.Fields.Shape.ArrowType.Oval;
                        break;
                    case 9:
                        arrowType = WelriTec.Fields.Shape.ArrowType.Oval;
                        break;
                    case 10:
                        arrowType = WelriTec.Fields.Shape.ArrowType.Open;
                        break;
                    case 11:
                        arrowType = WelriTec.Fields.Shape.ArrowType.Stealth;
                        break;
                }
            }
        }

        // This write runs whenever arrow info was found, whether or not the key matched, so the
        // chosen end always receives some arrow type.
        attributes.SetAttr(isStart ? 464 : 465,
            arrowType
            );
    }
}
