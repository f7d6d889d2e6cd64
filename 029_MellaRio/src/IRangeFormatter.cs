using MellaRio;
using System;
using System.Text;

/// <summary>
/// Parent() and Root() return the same interface type, so formatters can be chained.
/// </summary>
internal interface IRangeFormatter
{
    // Property getters and setters for various objects
    [System.Runtime.CompilerServices.SpecialName]  
    IRangeFormatter Parent();

    [System.Runtime.CompilerServices.SpecialName]
    byte Flags();

    [System.Runtime.CompilerServices.SpecialName]
    SlotKind DataType();

    [System.Runtime.CompilerServices.SpecialName]
    object Value();

    [System.Runtime.CompilerServices.SpecialName]
    IRangeFormatter Root();

    // Other methods
    void AppendTo(StringBuilder builder, FormulaEvaluationCell cell);

    /// <summary>
    /// Bind, Resolve and Offset each take the FormulaEvaluationCell that gives the context for the result.
    /// </summary>
    IRangeFormatter Bind(FormulaEvaluationCell cell);

    IRangeFormatter Resolve(FormulaEvaluationCell cell);

    IRowCollection GetRows(FormulaEvaluationCell cell, OperandKind kind);

    [System.Runtime.CompilerServices.SpecialName]
    HandlerBinding Items();

    [System.Runtime.CompilerServices.SpecialName]
    void Items(HandlerBinding value);

    /// <summary>
    /// Contains has two overloads, one taking a Cell and one taking a row and column pair.
    /// </summary>
    bool Contains(Cell cell);

    [System.Runtime.CompilerServices.SpecialName]
    bool IsLinked();

    [System.Runtime.CompilerServices.SpecialName]
    Cell CreateLink();

    IRangeFormatter Offset(int rowOffset, int columnOffset, FormulaEvaluationCell cell);

    bool Contains(int row, int column);
}
