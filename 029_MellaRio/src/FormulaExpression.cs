/*
 * Expression that resolves ranges and provides bounds, and builds a formula Ptg either from a
 * given Rectangle or with none.
 */
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal interface FormulaExpression : IRangeResolver, IBoundsProvider
{
    Ptg CreatePtg(Rectangle bounds);
    Ptg CreatePtg();
}
