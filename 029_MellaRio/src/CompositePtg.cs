// Interface held by no folder: a formula token that carries tokens of its own, which the formula text
// builder (FormulaUtil.FlattenTokens, before ToFormulaString) puts in front of it, as it drops the control tokens (goto, if,
// semicolon attributes, memory-function tokens). Its one member (apys) gives those inner tokens. No built token class
// carries inner tokens, so none implements it yet.
using MellaRio.Core.Parser.Biff_Records.Formula;

internal interface CompositePtg
{
    Ptg[] apys();
}
