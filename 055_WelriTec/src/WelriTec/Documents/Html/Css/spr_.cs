/*
 * Applies inline style text and HTML attributes to table cells and rows as they are read from
 * markup. The cell method builds a style string (optionally extended with an attribute's value),
 * splits it into name and value pairs, forwards every pair to the supplied gu, and then looks each
 * name up in a shared table to pick which cell, row or text setting to change. The row method
 * first restores a back color left on the fmj stack by an earlier row, then reads height, align
 * and style attributes, pushing the row's old back color when a background-color declaration
 * replaces it. Its height type is set to AtLeast after all attributes have been handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec.Documents.Html.Css {
    internal partial class sprឺ : spr᠒, IDisposable {

        void ᜀ(XmlAttribute attribute, string value, TableCell cell, gu cellStyle) {
            string style = value;
            // When the attribute name matches the encoded string, its value is appended to the
            // style, and the encoded string is inserted first only if the style does not already
            // end with it.
            if (attribute != null && attribute.Name.ToLower() == BookmarkStart.b("", 2)) {
                string prefix = style.EndsWith(BookmarkStart.b("", 2)) ? style : string.Concat(style, BookmarkStart.b("", 2));
                style = string.Concat(prefix, attribute.Value);
            }
            // Trimming inside the condition keeps the trimmed text, and null, empty or blank input
            // returns before any state is changed.
            if (string.IsNullOrEmpty(style) || (style = style.Trim()).Length == 0) {
                return;
            }

            gt textStyle = ᜁ();
            ᜣ = true;
            // These run before any pair is read, so ᜣ is set and textStyle gets a new gu even when
            // no property matches.
            textStyle.ᜟ = new gu(null);
            CellFormat format = cell.CellFormat;
            // Splitting on both separators gives one flat list of alternating names and values, so
            // "a: 1; b: 2" becomes "a", " 1", " b", " 2"; a value containing ':' shifts every
            // later pair.
            string[] parts = style.Split(new char[] { ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
            char[] separators = new char[] { ' ' };
            // Stepping by two up to Length - 1 drops a trailing name that has no value.
            for (int i = 0; i < parts.Length - 1; i += 2) {
                string name = parts[i].ToLower().Trim();
                string val = parts[i + 1].ToLower().Trim();
                // Every pair reaches cellStyle, including names that the table below does not
                // recognize.
                cellStyle.ᜀ(name, val);
                string key = name.ToLower();
                // The lookup table is built once, on first use, and stored in mo.ឳ for all later
                // calls.
                if (mo.ឳ == null) {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(13) {
                        { "left", 0 }, { "right", 1 }, { "center", 2 }, { "top", 3 }, { "bottom", 4 }, { "middle", 5 }, { "baseline", 6 }, { "text-bottom", 7 }, { "justify", 8 }, { "text-top", 9 }, { "super", 10 }, { "sub", 11 }, { "-superscript", 12 }
                    };
                    mo.ឳ = dictionary;
                }
                int n;
                if (!mo.ឳ.TryGetValue(key, out n)) {
                    // Names missing from the table change nothing further.
                    continue;
                }
                switch (n) {
                    case 0:
                        // The value is split on single spaces and read in CSS shorthand order; for
                        // "2 4", Top and Bottom take fmq("2") and Left and Right take fmq("4"),
                        // while more than four parts leaves the paddings unchanged.
                        string[] values = val.Split(separators);
                        switch (values.Length) {
                            case 1:
                                format.Paddings.All = Convert.ToSingle(fmq(values[0]));
                                break;
                            case 2:
                                format.Paddings.Top = format.Paddings.Bottom = Convert.ToSingle(fmq(values[0]));
                                format.Paddings.Left = format.Paddings.Right = Convert.ToSingle(fmq(values[1]));
                                break;
                            case 3:
                                format.Paddings.Top = Convert.ToSingle(fmq(values[0]));
                                format.Paddings.Left = format.Paddings.Right = Convert.ToSingle(fmq(values[1]));
                                format.Paddings.Bottom = Convert.ToSingle(fmq(values[2]));
                                break;
                            case 4:
                                format.Paddings.Top = Convert.ToSingle(fmq(values[0]));
                                format.Paddings.Right = Convert.ToSingle(fmq(values[1]));
                                format.Paddings.Bottom = Convert.ToSingle(fmq(values[2]));
                                format.Paddings.Left = Convert.ToSingle(fmq(values[3]));
                                break;
                        }
                        break;
                    case 1:
                        format.BackColor = sprᣁ.ᜀ(val);
                        break;
                    case 2:
                        ᜀ(format, val);
                        break;
                    case 3:
                        textStyle.ᜀ(sprᣁ.ᜀ(val));
                        break;
                    case 4:
                        // "auto" only turns auto-resize on; any other value sets a fixed point
                        // width and also turns auto-resize off on the cell and on the table two
                        // owners up.
                        if (val.ToLower() == "auto") {
                            cell.CellFormat.IsAutoResized = true;
                        } else {
                            cell.Width = Convert.ToSingle(fmq(val));
                            cell.WidthType = FtsWidth.Point;
                            cell.CellFormat.IsAutoResized = false;
                            (cell.Owner.Owner as Table).TableFormat.IsAutoResized = false;
                        }
                        break;
                    case 5:
                        // The value sets an exact height on the row that owns the cell.
                        TableRow row = cell.Owner as TableRow;
                        row.HeightType = TableRowHeightType.Exactly;
                        row.Height = Convert.ToSingle(fmq(val));
                        break;
                    case 6:
                    case 7:
                        cell.CellFormat.VerticalAlignment = ᜂ(val);
                        break;
                    case 8:
                        // Only "center" and "right" map directly; any other value gives Justify.
                        if (val == "center") {
                            fmd = HorizontalAlignment.Center;
                        } else if (val == "right") {
                            fmd = HorizontalAlignment.Right;
                        } else {
                            fmd = HorizontalAlignment.Justify;
                        }
                        break;
                    case 9:
                        // "normal" gives 10, while other values are resolved together with
                        // textStyle's current ᜁ() result.
                        if (val == "normal") {
                            textStyle.ᜁ(10f);
                        } else {
                            textStyle.ᜁ(ᜀ(val, textStyle.ᜁ()));
                        }
                        break;
                    case 10:
                        textStyle.ᜀ(val);
                        break;
                    case 11:
                        // The first check accepts either of two encoded values, and only the
                        // second check sets the additional flag.
                        if (val == BookmarkStart.b("", 2) || val == BookmarkStart.b("", 2)) {
                            textStyle.ᜀ(true);
                        }
                        if (val == BookmarkStart.b("", 2)) {
                            textStyle.ᜄ(true);
                        }
                        break;
                    case 12:
                        // This flag is set whatever the value is.
                        textStyle.ᜃ(true);
                        break;
                }
            }
        }

        void ᜀ(XmlNode node, TableRow row) {
            // A back color pushed while handling an earlier row is popped and applied here, before
            // this row's own attributes, which may then replace it.
            if (fmj.Count > 0) {
                row.RowFormat.BackColor = fmj.Pop();
            }

            IEnumerator enumerator = node.Attributes.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    XmlAttribute attribute = (XmlAttribute)enumerator.Current;
                    string name = attribute.Name.ToLower();
                    if (name == "height") {
                        row.Height = Convert.ToSingle(fmq(attribute.Value));
                    } else if (name == "align") {
                        // Any unrecognized align value falls back to Left; the result goes to ᜟ,
                        // not to the row.
                        switch (attribute.Value.ToLower()) {
                            case "center":
                                ᜟ = HorizontalAlignment.Center;
                                break;
                            case "right":
                                ᜟ = HorizontalAlignment.Right;
                                break;
                            case "justify":
                                ᜟ = HorizontalAlignment.Justify;
                                break;
                            default:
                                ᜟ = HorizontalAlignment.Left;
                                break;
                        }
                    } else if (name == "style") {
                        // The whole style is lowercased, and a declaration that does not split
                        // into exactly two parts, such as "a:b:c" or "a:", is skipped.
                        string[] declarations = attribute.Value.ToLower().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string css in declarations) {
                            string[] pair = css.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                            if (pair.Length != 2)
                                continue;
                            string property = pair[0].Trim();
                            if (property == BookmarkStart.b("", 12)) {
                                ᜏ().ᜀ(sprᣁ.ᜀ(pair[1]));
                            } else if (property == "background-color") {
                                // The row's previous back color is saved so that the next row
                                // handled here picks it up on entry.
                                fmj.Push(row.RowFormat.BackColor);
                                row.RowFormat.BackColor = sprᣁ.ᜀ(pair[1]);
                            } else if (property == "bgcolor") {
                                ᜀ(row.RowFormat, pair[1]);
                            } else if (property == BookmarkStart.b("", 12)) {
                                if (pair[1] == "nowrap") {
                                    ᜏ().ᜃ(true);
                                }
                            } else if (property == BookmarkStart.b("", 12)) {
                                if (pair[1] == BookmarkStart.b("", 12)) {
                                    row.Hidden = true;
                                }
                            }
                        }
                    }
                }
            } finally {
                // The enumerator is disposed only if it implements IDisposable, even when an
                // attribute throws.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }

            // This runs after every attribute, so the row's height type is AtLeast on return,
            // whatever height type was set before.
            row.HeightType = TableRowHeightType.AtLeast;
        }
    }
}
