/*
 * Turns a reference that a formula builds as text into a value. ResolveValue evaluates the node's
 * first child to a string and normalises it. It then handles four kinds of text in turn:
 * sheet-qualified text, which may be a range, a sheet-scoped name or a single cell; an unqualified
 * cell; an unqualified range; and a workbook-level named range. Within each kind, the label of the
 * node's parent decides the result. It can be a CellAnchor describing the area, a 1-based position
 * or size as a double, a single cell's value, or a grid built by the helper methods. Shared state
 * read here is Context2.Book(), the cache field and the lazily built ColorIndexTable.Keywords
 * dictionary.
 */
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Calculation;
using MellaRio.Core.Spreadsheet.CellFormat;
using MellaRio.Core.Spreadsheet.CharsParse;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.HtmlRenderer;
using MellaRio.Core.Spreadsheet.Parse;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.ShapeFormats;
using MellaRio.Core.Spreadsheet.WorkbookCommon;
using MellaRio.Core.Spreadsheet.Worksheet;
using MellaRio.Core.Spreadsheet.WpsProperties;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// A_2 controls whether the text is taken as it stands (true) or must first be expanded
    /// relative to the evaluating cell (false). Any failure to parse or find the target returns
    /// ErrorValue3.Reference rather than throwing.
    /// </summary>
    private object ResolveValue(SpreadsheetNode A_0, EvaluationContext2 A_1, bool A_2) {
        string sng;
        // This is read only by the named-range fallback at the end, where an array formula always
        // gets the full grid instead of a single cell.
        bool a = A_1 != null && A_1.IsArrayFormula();
        SpreadsheetNode b = (SpreadsheetNode)A_0.Children()[0];
        // Only the first child is evaluated, and an error it yields is passed through unchanged so
        // the original error kind is kept.
        object c = EvaluateOperand(b, A_1);
        if (c is ErrorValue3) {
            return c;
        }
        // The operand must produce text; numbers, booleans and other values cannot name a
        // reference.
        if (!(c is string)) {
            return (object)ErrorValue3.Reference;
        }
        string d = ((string)c).Trim();
        if (!A_2) {
            // In relative mode the text must contain at least one 'R' or 'C', otherwise it is
            // rejected before expansion is attempted.
            if (d.IndexOf('R') == -1 && d.IndexOf('C') == -1) {
                return (object)ErrorValue3.Reference;
            }
            // Expansion uses the column and row of the cell being evaluated, so the same text can
            // resolve to different cells in different formulas.
            d = ReferenceExpander.ExpandRelative(d, A_1.ColumnIndex(), A_1.RowIndex());
        }
        // Sheet-qualified branch: the text is split on '!' into a sheet part and an address part.
        if (d.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) != -1) {
            string[] e = d.Split('!');
            // An empty sheet part, or more than one '!', makes the reference invalid.
            if (e[0] == null || e[0] == "") {
                return (object)ErrorValue3.Reference;
            }
            if (e.Length != 2) {
                return (object)ErrorValue3.Reference;
            }
            string g = e[0];
            // A quoted sheet name loses its first and last characters, so the text 'My Data'
            // becomes My Data before the lookup.
            if (g[0] == '\'') {
                g = g.Substring(1, g.Length - 2);
            }
            // The sheet is located by name in the current workbook, and -1 means no sheet matched.
            int i = Context2.Book().IndexOfSheet(g);
            if (i == -1) {
                return (object)ErrorValue3.Reference;
            }
            WorkbookContext l = Context2.Book().SheetAt(i);
            // The address is uppercased so that the parsers and the name lookup below see one
            // letter case.
            e[1] = e[1].ToUpper();
            // Range sub-branch: both endpoints are parsed separately, each reporting four flags
            // through its ref arguments.
            if (e[1].IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) != -1) {
                string[] n = e[1].Split(':');
                bool o = false, r = false, s = false, t = false, @as = false, by = false, @do = false, dv = false;
                int x, y, id, @if;
                bool im = CellReferenceParser2.TryParseCellReference(n[0], out x, out y, true, ref o, ref r, ref s, ref t);
                bool @in = CellReferenceParser2.TryParseCellReference(n[1], out id, out @if, true, ref @as, ref by, ref @do, ref dv);
                if (!im || !@in) {
                    return (object)ErrorValue3.Reference;
                }
                // Both endpoints must agree on their third and fourth flags, otherwise the range
                // is rejected.
                if (s != @do || t != dv) {
                    return (object)ErrorValue3.Reference;
                }
                // When the flags are set, the open end is widened to 255 rows or 65535 columns,
                // the largest values that survive the byte and ushort narrowing further down.
                if (@do) {
                    @if = 255;
                }
                if (dv) {
                    id = 65535;
                }
                // The last column is clamped to the target sheet's Bounds().Max(0), so a widened
                // range never runs past the sheet.
                if (id > l.Bounds().Max(0)) {
                    id = l.Bounds().Max(0);
                }
                // For the four matching parent labels, only the area itself is returned as a
                // CellAnchor on the target sheet, and no cell values are read.
                if (A_0.Parent() != null && (sng = A_0.Parent().Label()) != null) {
                    if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                        || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                        || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                        || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                        CellAnchor @is = default(CellAnchor);
                        @is.Range = default(CellRange5);
                        @is.Range.FirstColumn = x;
                        @is.Range.LastColumn = id;
                        @is.Range.FirstRow = y;
                        @is.Range.LastRow = @if;
                        @is.SheetIndex = l.SheetIndex();
                        return (object)@is;
                    }
                }
                // Columns are narrowed to ushort and rows to byte before the grid is built.
                return BuildGridWithFlag(A_0, l, A_1, (int)(ushort)x, (int)(ushort)id, (int)(byte)y, (int)(byte)@if, true);
            }
            // Text after '!' that is not a cell address is looked up as a name scoped to sheet i;
            // slot 1 of the result holds the name index, or -1 when nothing matched.
            if (!ReferenceValidator.IsCellReference(e[1])) {
                int[] wb = Context2.Book().Names().Find(i, e[1], false, false);
                int @add = wb[1];
                if (@add == -1) {
                    return (object)ErrorValue3.Reference;
                }
                // Only names that define an area are accepted; any other kind of name gives a
                // reference error.
                CellFormulaSource @and = Context2.Book().Names().NameAt(@add);
                if (!@and.IsArea()) {
                    return (object)ErrorValue3.Reference;
                }
                // The area array holds a reference index followed by first column, first row, last
                // column and last row, in the order placed into CellRange5 below.
                int[] dot = @and.GetArea(0, 0, false);
                int arg = dot[0];
                int avg = dot[1];
                int ctr = dot[2];
                int col = dot[3];
                int dbl = dot[4];
                // The reference index is mapped to a workbook and a sheet, so a name can point
                // into another workbook.
                int exp = Context2.Book().References().BookOf(arg);
                int @for = Context2.Book().References().SheetOf(arg);
                if (A_0.Parent() != null && (sng = A_0.Parent().Label()) != null) {
                    if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                        CellAnchor gap = default(CellAnchor);
                        gap.Range = default(CellRange5);
                        gap.Range.FirstColumn = avg;
                        gap.Range.LastColumn = col;
                        gap.Range.FirstRow = ctr;
                        gap.Range.LastRow = dbl;
                        gap.SheetIndex = @for;
                        return (object)gap;
                    }
                    if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                        // Positions are returned 1-based, so a stored first column of 2 gives 3.0.
                        return (object)(avg + 1d);
                    }
                    if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                        return (object)(ctr + 1d);
                    }
                    if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                        // Width counts both ends inclusively: columns 2 to 4 give 4 - 2 + 1 = 3.
                        return (object)((double)col - (double)avg + 1d);
                    }
                    if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                        return (object)((double)dbl - (double)ctr + 1d);
                    }
                }
                // A one-cell area is read as a single value, and other workbooks go through
                // OffsetResolver instead of a local sheet.
                if (avg == col && ctr == dbl) {
                    if (exp != Context2.Book().SelfBookIndex()) {
                        return OffsetResolver.ResolveExternal(Context2.Book(), exp, @for, avg, ctr);
                    }
                    return EvaluateReference(A_0, Context2.Book().SheetAt(@for), A_1, avg, ctr);
                }
                // A multi-cell area in another workbook is resolved externally with this
                // evaluator's cache; a local one is evaluated as a grid, with the array-formula
                // flag passed on.
                if (exp != Context2.Book().SelfBookIndex()) {
                    return OffsetResolver.ResolveExternal(A_0, exp, Context2.Book(), @for, avg, ctr, col, dbl, cache, (string)null);
                }
                return Evaluate(A_0, Context2.Book().SheetAt(@for), A_1, (int)(ushort)avg, (int)(ushort)col, (int)(byte)ctr, (int)(byte)dbl, a, true);
            }
            int on, @or;
            // Single-cell branch: the decoded marker is stripped from the address before it is
            // parsed into a column and row.
            DateConverter.ParseCellAddress(e[1].Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14), ""), out on, out @or);
            // Two labels yield a one-cell anchor. Two others yield the 1-based column or row, and
            // the last two yield a width or height of exactly 1.
            if (A_0.Parent() != null && (sng = A_0.Parent().Label()) != null) {
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                    || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    CellAnchor tr = default(CellAnchor);
                    tr.Range = default(CellRange5);
                    tr.Range.FirstColumn = on;
                    tr.Range.LastColumn = on;
                    tr.Range.FirstRow = @or;
                    tr.Range.LastRow = @or;
                    tr.SheetIndex = l.SheetIndex();
                    return (object)tr;
                }
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    return (object)(on + 1d);
                }
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    return (object)(@or + 1d);
                }
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    return (object)1d;
                }
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    return (object)1d;
                }
            }
            // Passing a null node makes EvaluateReference read the cell on sheet l without regard
            // to the calling node.
            return EvaluateReference((SpreadsheetNode)null, l, A_1, on, @or);
        }
        // Unqualified single cell: it works like the sheet-qualified case but always targets the
        // sheet that owns the evaluating cell.
        if (ReferenceValidator.IsCellReference(d)) {
            int @get, hdc;
            DateConverter.ParseCellAddress(d.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14), ""), out @get, out hdc);
            if (A_0.Parent() != null && (sng = A_0.Parent().Label()) != null) {
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    CellAnchor @int = default(CellAnchor);
                    @int.Range = default(CellRange5);
                    @int.Range.FirstColumn = @get;
                    @int.Range.LastColumn = @get;
                    @int.Range.FirstRow = hdc;
                    @int.Range.LastRow = hdc;
                    @int.SheetIndex = A_1.Owner().Sheet().SheetIndex();
                    return (object)@int;
                }
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    return (object)(@get + 1d);
                }
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    return (object)(hdc + 1d);
                }
            }
            // The value comes from the evaluating cell's own sheet; no cross-sheet lookup happens
            // here.
            return EvaluateReference((SpreadsheetNode)null, A_1.Owner().Sheet(), A_1, @get, hdc);
        }
        // Unqualified range: it is parsed and widened by the same rules as the sheet-qualified
        // range, against the owner sheet.
        if (d.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) != -1) {
            string[] key = d.Split(':');
            bool let = false, log = false, max = false, min = false, @not = false, obj = false, old = false, opt = false;
            int mso, @new, @out, pcf;
            bool pos = CellReferenceParser2.TryParseCellReference(key[0], out mso, out @new, true, ref let, ref log, ref max, ref min);
            bool pre = CellReferenceParser2.TryParseCellReference(key[1], out @out, out pcf, true, ref @not, ref obj, ref old, ref opt);
            if (!pos || !pre) {
                return (object)ErrorValue3.Reference;
            }
            // Both endpoints must agree on their third and fourth flags, as in the sheet-qualified
            // branch.
            if (max != old || min != opt) {
                return (object)ErrorValue3.Reference;
            }
            if (old) {
                pcf = 255;
            }
            if (opt) {
                @out = 65535;
            }
            // The last column is clamped to the owner sheet's Bounds().Max(0).
            if (@out > A_1.Owner().Sheet().Bounds().Max(0)) {
                @out = A_1.Owner().Sheet().Bounds().Max(0);
            }
            if (A_0.Parent() != null && (sng = A_0.Parent().Label()) != null) {
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                    || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                    || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                    || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    CellAnchor pts = default(CellAnchor);
                    pts.Range = default(CellRange5);
                    pts.Range.FirstColumn = mso;
                    pts.Range.LastColumn = @out;
                    pts.Range.FirstRow = @new;
                    pts.Range.LastRow = pcf;
                    pts.SheetIndex = A_1.Owner().Sheet().SheetIndex();
                    return (object)pts;
                }
                // Two labels use BuildResultGrid, and every other case falls through to
                // BuildGridWithFlag.
                if (sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)
                    || sng == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14)) {
                    return BuildResultGrid(A_0, A_1.Owner().Sheet(), A_1, (int)(ushort)mso, (int)(ushort)@out, (int)(byte)@new, (int)(byte)pcf);
                }
            }
            return BuildGridWithFlag(A_0, A_1.Owner().Sheet(), A_1, (int)(ushort)mso, (int)(ushort)@out, (int)(byte)@new, (int)(byte)pcf, true);
        }
        // Fallback: the whole text is treated as a workbook-level range name, and a null result
        // means no such name exists.
        AreaReference raw = Context2.Book().FindNamedRange(d);
        if (raw == null) {
            return (object)ErrorValue3.Reference;
        }
        // When @ref is true, only the named range's top-left cell is read; when it is false, the
        // whole range is returned as a grid.
        bool @ref = false;
        if (!a) {
            // A node with no parent or no parent label is taken to want a single value.
            if (A_0.Parent() == null || A_0.Parent().Label() == null) {
                @ref = true;
            } else if ((sng = A_0.Parent().Label()) == null) {
                @ref = StyleMatcher.MatchesCell(A_0, true);
            } else {
                // The label-to-case dictionary is static and built on first use with 11 entries
                // numbered 0 to 10, then reused by later calls.
                if (ColorIndexTable.Keywords == null) {
                    ColorIndexTable.Keywords = new Dictionary<string, int>(11) {
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            0
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            1
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            2
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            3
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            4
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            5
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            6
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            7
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            8
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            9
                        },
                        {
                            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 14),
                            10
                        }
                    };
                }
                int str;
                // Labels outside the table leave the choice to StyleMatcher.MatchesCell.
                if (!ColorIndexTable.Keywords.TryGetValue(sng, out str)) {
                    @ref = StyleMatcher.MatchesCell(A_0, true);
                } else {
                    switch (str) {
                    // Cases 0 to 3 leave @ref false, so these parents receive the full grid.
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        break;
                    // Cases 4 and 5 return the named range's area and sheet as a CellAnchor
                    // without reading values.
                    case 4:
                    case 5:
                        return (object)new CellAnchor() { Range = raw.Range(), SheetIndex = raw.Sheet().SheetIndex() };
                    // Case 6 returns the anchor only when this node is the parent's first child;
                    // in any other argument position it reads the single top-left cell.
                    case 6:
                        if (A_0.Parent().Children()[0] != (object)A_0) {
                            @ref = true;
                            break;
                        }
                        return (object)new CellAnchor() { Range = raw.Range(), SheetIndex = raw.Sheet().SheetIndex() };
                    case 7:
                        // Cases 7 and 8 give 1-based positions, so a zero-based first row of 4
                        // returns 5.0.
                        return (object)(double)(raw.FirstColumn() + 1);
                    case 8:
                        return (object)(double)(raw.FirstRow() + 1);
                    case 9:
                        // Cases 9 and 10 return the size as stored counts, unlike the earlier
                        // branches, which derive it from end minus start plus one.
                        return (object)(double)raw.ColumnCount();
                    case 10:
                        return (object)(double)raw.RowCount();
                    default:
                        @ref = StyleMatcher.MatchesCell(A_0, true);
                        break;
                    }
                }
            }
        }
        // The last index is first plus count minus one, so first column 3 with 4 columns gives
        // columns 3 to 6.
        if (!@ref) {
            return BuildResultGrid(A_0, raw.Sheet(), A_1, raw.FirstColumn(), raw.FirstColumn() + raw.ColumnCount() - 1, raw.FirstRow(), raw.FirstRow() + raw.RowCount() - 1);
        }
        // The top-left cell is taken from the named range itself, so its sheet may differ from the
        // evaluating cell's sheet.
        EvaluationContext2 rtf = raw.CellAt(0, 0);
        return EvaluateReference((SpreadsheetNode)null, rtf.Owner().Sheet(), A_1, rtf.ColumnIndex(), rtf.RowIndex());
    }
}
