/*
 * Serializable ArgumentException for formula errors; both constructors pass the message, and any
 * inner exception, straight to the base.
 */
using System;

[global::System.Serializable]
internal class FormulaException2 : ArgumentException
{
    private const string FormulaMessageFormat = "{0}. Formula: {1}, Position: {2}";


    public FormulaException2(string message) : base(message) { }
    public FormulaException2(string message, Exception inner) : base(message, inner) { }
}
