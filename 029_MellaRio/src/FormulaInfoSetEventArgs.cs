/*
 * Event data holding a formula's name, text and action. All three are set by the constructor and
 * stay writable, so a handler can change them.
 */
using System;

using MellaRio.Calculation;

internal class FormulaInfoSetEventArgs : EventArgs
{
    private FormulaInfoSetAction action;
    private string formulaName;
    private string formulaText;

    /// <summary>
    /// No argument is checked, so a null name or text is stored as given.
    /// </summary>
    public FormulaInfoSetEventArgs(string name, string text, FormulaInfoSetAction formulaAction) { formulaName = name; formulaText = text; action = formulaAction; }

    public FormulaInfoSetAction FormulaAction
    {
        get { return action; }
        set { action = value; }
    }

    public string FormulaName
    {
        get { return formulaName; }
        set { formulaName = value; }
    }

    public string FormulaText
    {
        get { return formulaText; }
        set { formulaText = value; }
    }
}
