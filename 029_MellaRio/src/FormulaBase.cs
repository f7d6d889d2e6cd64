/*
 * View of a formula: its tokens as an untyped ArrayList, raw bytes, text, anchor cell, range
 * bounds and result kind. Every property is get-only, and ToDisplayString and Clear are the only
 * methods.
 */
using System.Collections;

internal partial interface FormulaBase
{
    bool IsArray { get; }
    bool IsShared { get; }
    bool IsVolatile { get; }
    ArrayList Tokens { get; }
    byte[] Data { get; }
    bool HasExternalLinks { get; }
    string Text { get; }
    string ToDisplayString();
    int Row { get; }
    int Column { get; }
    CellRange6 Range { get; }
    int FirstRow { get; }
    int LastRow { get; }
    int FirstColumn { get; }
    int LastColumn { get; }
    ValueKind4 ResultKind { get; }
    void Clear();
}
