using System;
using Spire.Spreadsheet;
using Spire.Spreadsheet.Grid;
using Xunit;

public class FormulaTests
{
    public class Row
    {
        public double Price { get; set; }
        public double Quantity { get; set; }
    }

    private static readonly Row Sample = new Row { Price = 2.5, Quantity = 4 };

    [Fact]
    public void FormulaCompilesOverTheRowProperties()
    {
        ExpressionError error;
        Delegate formula = Sample.CompileFormula(true, "Price * (Quantity + 1)", out error);

        Assert.Equal(ExpressionError.None, error);
        Assert.Equal(12.5, (double)formula.DynamicInvoke(Sample));
    }

    [Fact]
    public void ParenthesesAroundOneOperandKeepTheOperand()
    {
        // An operand alone in parentheses stays in the formula.
        ExpressionError error;
        Delegate formula = Sample.CompileFormula(true, "(Price) * 2", out error);

        Assert.Equal(ExpressionError.None, error);
        Assert.Equal(5.0, (double)formula.DynamicInvoke(Sample));
    }

    [Fact]
    public void UnbalancedParenthesisReturnsItsError()
    {
        ExpressionError error;
        Assert.Null(Sample.CompileFormula(true, "Price * Quantity)", out error));
        Assert.Equal(ExpressionError.MismatchedParentheses, error);
    }

    [Fact]
    public void UnclosedStringLiteralReturnsItsError()
    {
        ExpressionError error;
        Assert.Null(Sample.CompileFormula(true, "Price = \"2.5", out error));
        Assert.Equal(ExpressionError.MissingRightQuote, error);
    }

    [Fact]
    public void OperatorWithoutOperandReturnsItsError()
    {
        // The failed part is not built on (that makes the compile throw NullReferenceException).
        ExpressionError error;
        Assert.Null(Sample.CompileFormula(true, "Price * * 2", out error));
        Assert.Equal(ExpressionError.ExceptionRaised, error);
    }

    [Fact]
    public void PropertyNamesMatchIgnoringCaseOnlyWhenNotCaseSensitive()
    {
        ExpressionError error;
        Delegate formula = Sample.CompileFormula(false, "price * quantity", out error);
        Assert.Equal(10.0, (double)formula.DynamicInvoke(Sample));

        Assert.Null(Sample.CompileFormula(true, "price * quantity", out error));
        Assert.Equal(ExpressionError.ExceptionRaised, error);
    }

    [Fact]
    public void LeadingSignIsNotDroppedFromTheFormula()
    {
        // The sign before the first operand stays (cut off, -2 * Price gives +5).
        ExpressionError error;
        Delegate formula = Sample.CompileFormula(true, "-2 * Price", out error);
        Assert.True(formula == null ? error != ExpressionError.None : (double)formula.DynamicInvoke(Sample) == -5.0);
    }
}
