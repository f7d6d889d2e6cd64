/*
 * AreaPtg2 is a formula expression node that holds one AreaRange (kff) and, optionally, an
 * attached Cell3 (kfg). When evaluated, it resolves the area's sheet reference, then reduces the
 * area to a single position by implicit intersection with the row and column of the attached cell,
 * or of the ParseContext's current position when no cell is attached. It passes that position to
 * kfh. When a cell is attached, the result is also written back into that cell. GetSheetReference
 * is shared by evaluation, GetElement and Simplify, so all three treat a 65534/65534 reference in
 * the same way. AppendTo renders the area as whole-row, whole-column, A1-style or R/C-style text.
 */
using System.Linq;
using System.Text;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Revisions;
using MellaRio.Core.Collections;
using FM=MellaRio.Core.FormulaEnums;

namespace MellaRio.Core.Spreadsheet.Formula
{
    internal partial class AreaPtg2 : ExprNode
    {
        public AreaPtg2(AreaRange A_0)
        {
            this.kff = A_0;
        }

        public AreaRange GetWorksheet()
        {
            return this.kff;
        }

        /// <summary>
        /// True only when the resolved reference is non-null and its Major differs from A_0.fmg();
        /// a null reference gives false.
        /// </summary>
        internal bool IsSameSheet(ParseContext A_0)
        {
            Triplet reference = this.GetSheetReference(A_0);
            return reference != null && reference.Major != A_0.fmg();
        }

        public override SlotKind Operand()
        {
            return SlotKind.apfl;
        }

        public override object __n4e07408562bedb8b60ce05c1()
        {
            return this.kff;
        }

        public override ValueKind Evaluate(ParseContext A_0)
        {
            return ValueKind.Reference;
        }

        public override byte Root()
        {
            return byte.MaxValue;
        }

        public override Cell3 GetToken()
        {
            return this.kfg;
        }

        /// <summary>
        /// Replaces any previously attached cell and always reports success; a null argument clears
        /// the attachment.
        /// </summary>
        public override bool AttachCell(Cell3 A_0)
        {
            this.kfg = A_0;
            return true;
        }

        /// <summary>
        /// A resolved reference whose Minor and Build differ yields ErrorPtg.rqx before any cell or
        /// position is considered.
        /// </summary>
        public override Expression __nef2d127de37b942baad06145(ParseContext A_0)
        {
            Triplet reference = this.GetSheetReference(A_0);
            if (reference != null && reference.Minor != reference.Build)
            {
                return ErrorPtg.rqx;
            }
            if (this.kfg != null)
            {
                if (!this.kfg.IsSaveValid(A_0))
                {
                    return this.kfg.CreateEmptyValue(A_0);
                }
                // With no explicit sheet, if the attached cell's workbook options differ from
                // A_0.flq, a reference is built from that workbook's juy() index used as both
                // bounds.
                if (reference == null && this.kfg.Workbook2().GetOptions() != A_0.flq)
                {
                    int index = this.kfg.Workbook2().GetOptions().juy();
                    reference = A_0.fmb(index, index);
                }
                Expression result = this.ApplyImplicitIntersection(A_0, reference, this.kfg.GetRow(), this.kfg.GetColumn(), true);
                // kfg is cleared while WriteRecord runs, so any call back into this node during
                // the write takes the context-position path below rather than the attached cell;
                // it is restored afterward.
                Cell3 cell = this.kfg;
                this.kfg = null;
                cell.WriteRecord(result, A_0, true);
                this.kfg = cell;
                return result;
            }
            return this.ApplyImplicitIntersection(A_0, reference, A_0.CurrentRow, (int)A_0.CurrentColumn, true);
        }

        /// <summary>
        /// A_0 and A_1 are offsets from the area's top-left bounds abdc/abdf. For example, A_0 = 2
        /// with abdc = 10 addresses 12. No bounds check or intersection is done here, and kfh
        /// receives false instead of true.
        /// </summary>
        public override Expression GetElement(int A_0, int A_1, ParseContext A_2)
        {
            return this.kfh(A_2, this.GetSheetReference(A_2), A_0 + this.kff.abdc(), A_1 + this.kff.abdf(), false);
        }

        /// <summary>
        /// Collapses the area to one position. A single-row area takes its row, and a single-column
        /// area takes its column; any other extent keeps A_2 or A_3 only if it lies within the
        /// bounds, otherwise the result is ErrorPtg.rqy. For example, if abdc = abdi = 5 and
        /// abdf..abdk = 2..4, then A_3 = 3 gives (5, 3) and A_3 = 6 gives rqy.
        /// </summary>
        private Expression ApplyImplicitIntersection(ParseContext A_0, Triplet A_1, int A_2, int A_3, bool A_4)
        {
            // Single-row area: the row is fixed, so only the column needs to fall inside
            // abdf..abdk.
            if (this.kff.abdc() == this.kff.abdi())
            {
                // A single cell ignores the incoming position entirely.
                if (this.kff.abdf() == this.kff.abdk())
                {
                    A_2 = this.kff.abdc();
                    A_3 = this.kff.abdf();
                }
                else
                {
                    if (this.kff.abdf() > A_3)
                    {
                        return ErrorPtg.rqy;
                    }
                    if (this.kff.abdk() < A_3)
                    {
                        return ErrorPtg.rqy;
                    }
                    A_2 = this.kff.abdc();
                }
            }
            else
            {
                // Multi-row area: the incoming row must lie inside abdc..abdi, inclusive at both
                // ends.
                if (this.kff.abdc() > A_2)
                {
                    return ErrorPtg.rqy;
                }
                if (this.kff.abdi() < A_2)
                {
                    return ErrorPtg.rqy;
                }
                if (this.kff.abdf() == this.kff.abdk())
                {
                    A_3 = this.kff.abdf();
                }
                else
                {
                    if (this.kff.abdf() > A_3)
                    {
                        return ErrorPtg.rqy;
                    }
                    if (this.kff.abdk() < A_3)
                    {
                        return ErrorPtg.rqy;
                    }
                }
            }
            return this.kfh(A_0, A_1, A_2, A_3, A_4);
        }

        private Expression EvaluateCell(Cell3 A_0, ParseContext A_1)
        {
            if (A_0 == null)
            {
                return null;
            }
            if (A_0.HasFormula() && A_1.flz && A_0.IsSaveValid(A_1))
            {
                FormulaEvaluator5.PushScope(A_0, A_1);
            }
            return A_0.CreateEmptyValue(A_1);
        }

        /// <summary>
        /// Returns the area's reference from abdb(). When both Minor and Build equal 65534 and the
        /// entry that Major indexes in fmd().rds() reports alnp() == CellValueKind3.alrf, it
        /// returns null, so callers treat the area as having no explicit sheet.
        /// </summary>
        private Triplet GetSheetReference(ParseContext A_0)
        {
            Triplet reference = this.kff.abdb();
            if (reference != null && reference.Minor == 65534 && reference.Build == 65534)
            {
                if (A_0.fmd().rds()[(int)reference.Major].alnp() == CellValueKind3.alrf)
                {
                    reference = null;
                }
            }
            return reference;
        }

        /// <summary>
        /// True only for a non-null reference whose Major equals A_1.fmg() and whose Minor is at or
        /// beyond fmd().Count.
        /// </summary>
        internal bool IsEntryInSheet(Triplet A_0, ParseContext A_1)
        {
            return A_0 != null && A_0.Major == A_1.fmg() && A_0.Minor >= A_1.fmd().Count;
        }

        /// <summary>
        /// Replaces the node with ErrorPtg.rqx when IsEntryInSheet holds for its resolved
        /// reference; otherwise the node is kept unchanged.
        /// </summary>
        public override Expression Simplify(ParseContext A_0)
        {
            if (this.IsEntryInSheet(this.GetSheetReference(A_0), A_0))
            {
                return ErrorPtg.rqx;
            }
            return this;
        }

        private ArrayRange CreateArray(ParseContext A_0, SheetDataWriter A_1)
        {
            if (this.kff.abdm() == 1)
            {
                Track track = A_1.GetRowByIndex(this.kff.abdc());
                if (track != null)
                {
                    return new spr23(A_0, track, this.kff.abdf(), this.kff.abdk());
                }
                return new spr1924(null, false, 0, this.kff.abda(), 0, 1, SlotKind.apfl);
            }
            else
            {
                return new spr4402(A_0, A_1, this.kff.abdc(), this.kff.abdf(), this.kff.abdi(), this.kff.abdk());
            }
        }

        /// <summary>
        /// Writes the sheet prefix and '!' only when abdb() is non-null, using the context-aware
        /// overload of ReferenceWriter.iho when a context exists.
        /// </summary>
        public override void AppendTo(StringBuilder A_0, ParseContext A_1)
        {
            if (this.kff.abdb() != null)
            {
                if (A_1 == null)
                {
                    ReferenceWriter.iho(this.kff.abdb(), A_0);
                }
                else
                {
                    ReferenceWriter.iho(A_1, this.kff.abdb(), A_0);
                }
                A_0.Append('!');
            }
            // Whole-row form: the area starts at column 0, ends at A_1.fml(), and both column
            // flags match, so only the row numbers are written. For example, abdc = 2 and abdi = 6
            // render as 3:7 when flp is set.
            if (A_1 != null && this.kff.abdf() == 0 && this.kff.abdg() == this.kff.abdh() && this.kff.abdk() == A_1.fml())
            {
                // flp selects the '$'-marked, one-based form; otherwise R notation is used, where
                // an unset abde/abdj flag writes the offset from CurrentRow in brackets.
                if (A_1.flp)
                {
                    if (this.kff.abde())
                    {
                        A_0.Append('$');
                    }
                    A_0.Append(this.kff.abdc() + 1);
                    A_0.Append(':');
                    if (this.kff.abdj())
                    {
                        A_0.Append('$');
                    }
                    A_0.Append(this.kff.abdi() + 1);
                }
                else
                {
                    A_0.Append('R');
                    if (this.kff.abde())
                    {
                        A_0.Append(this.kff.abdc() + 1);
                    }
                    else
                    {
                        A_0.Append('[');
                        // Relative offset: abdc = 7 with CurrentRow = 4 writes [3], and a row
                        // above the current one gives a negative number.
                        A_0.Append(this.kff.abdc() - A_1.CurrentRow);
                        A_0.Append(']');
                    }
                    A_0.Append("");
                    if (this.kff.abdj())
                    {
                        A_0.Append(this.kff.abdi() + 1);
                    }
                    else
                    {
                        A_0.Append('[');
                        A_0.Append(this.kff.abdi() - A_1.CurrentRow);
                        A_0.Append(']');
                    }
                }
                return;
            }
            // Whole-column form mirrors the row case: the area starts at row 0 and ends at
            // A_1.fmk(), so only the columns are written, with DateConverter.asib producing the
            // column text and CurrentColumn used for relative offsets.
            if (A_1 != null && this.kff.abdc() == 0 && this.kff.abde() == this.kff.abdj() && this.kff.abdi() == A_1.fmk())
            {
                if (A_1.flp)
                {
                    if (this.kff.abdg())
                    {
                        A_0.Append('$');
                    }
                    A_0.Append(DateConverter.asib(this.kff.abdf()));
                    A_0.Append(':');
                    if (this.kff.abdh())
                    {
                        A_0.Append('$');
                    }
                    A_0.Append(DateConverter.asib(this.kff.abdk()));
                }
                else
                {
                    A_0.Append('C');
                    if (this.kff.abdg())
                    {
                        A_0.Append(this.kff.abdf() + 1);
                    }
                    else
                    {
                        A_0.Append('[');
                        A_0.Append(this.kff.abdf() - A_1.CurrentColumn);
                        A_0.Append(']');
                    }
                    A_0.Append("");
                    if (this.kff.abdh())
                    {
                        A_0.Append(this.kff.abdk() + 1);
                    }
                    else
                    {
                        A_0.Append('[');
                        A_0.Append(this.kff.abdk() - A_1.CurrentColumn);
                        A_0.Append(']');
                    }
                }
                return;
            }
            // A null context always uses the '$'-marked form, because the R/C branch below reads
            // CurrentRow and CurrentColumn from the context.
            if (A_1 == null || A_1.flp)
            {
                if (this.kff.abdg())
                {
                    A_0.Append('$');
                }
                A_0.Append(DateConverter.asib(this.kff.abdf()));
                if (this.kff.abde())
                {
                    A_0.Append('$');
                }
                A_0.Append(this.kff.abdc() + 1);
                // A one-cell area stops after its first corner unless abdn() is set, so no ':'
                // part is written.
                if (!this.kff.abdn() && this.kff.abdc() == this.kff.abdi() && this.kff.abdf() == this.kff.abdk())
                {
                    return;
                }
                A_0.Append(':');
                if (this.kff.abdh())
                {
                    A_0.Append('$');
                }
                A_0.Append(DateConverter.asib(this.kff.abdk()));
                if (this.kff.abdj())
                {
                    A_0.Append('$');
                }
                A_0.Append(this.kff.abdi() + 1);
                return;
            }
            // R/C form writes both corners. Each coordinate is absolute and one-based when its
            // flag is set, otherwise a bracketed offset from the context's current row or column.
            A_0.Append('R');
            if (this.kff.abde())
            {
                A_0.Append(this.kff.abdc() + 1);
            }
            else
            {
                A_0.Append('[');
                A_0.Append(this.kff.abdc() - A_1.CurrentRow);
                A_0.Append(']');
            }
            A_0.Append('C');
            if (this.kff.abdg())
            {
                A_0.Append(this.kff.abdf() + 1);
            }
            else
            {
                A_0.Append('[');
                A_0.Append(this.kff.abdf() - A_1.CurrentColumn);
                A_0.Append(']');
            }
            // Same one-cell cutoff as the '$' form: without abdn(), the second corner is omitted.
            if (!this.kff.abdn() && this.kff.abdc() == this.kff.abdi() && this.kff.abdf() == this.kff.abdk())
            {
                return;
            }
            A_0.Append("");
            if (this.kff.abdj())
            {
                A_0.Append(this.kff.abdi() + 1);
            }
            else
            {
                A_0.Append('[');
                A_0.Append(this.kff.abdi() - A_1.CurrentRow);
                A_0.Append(']');
            }
            A_0.Append('C');
            // abdh governs the second corner's column, as abdg does the first's; without it, the
            // column is written as an offset from CurrentColumn.
            if (this.kff.abdh())
            {
                A_0.Append(this.kff.abdk() + 1);
            }
            else
            {
                A_0.Append('[');
                A_0.Append(this.kff.abdk() - A_1.CurrentColumn);
                A_0.Append(']');
            }
        }
    }
}
