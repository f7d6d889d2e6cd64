/*
 * Finds the input x at which FinancialFunctions.BondPrice, given the stored dates, rate, period,
 * frequency and basis, equals a stored target price. The constructor fixes every other input.
 * Value returns the price gap and Derivative estimates its slope, and Solve hands both to the
 * inherited NewtonRootSolver search.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Finds the yield of a bond whose price is known.
/// </summary>
internal class BondYieldSolver : NewtonRootSolver
{
    private DateTime settlement;
    private DateTime maturity;
    private double rate;
    private int period;
    private int frequency;
    private int basis;
    private double targetPrice;
    private double step;

    public BondYieldSolver(DateTime settlement, DateTime maturity, double rate, int period, int frequency, int basis, double targetPrice, double step)
    {
        this.settlement = settlement;
        this.maturity = maturity;
        this.rate = rate;
        this.period = period;
        this.frequency = frequency;
        this.basis = basis;
        this.targetPrice = targetPrice;
        this.step = step;
    }

    public override double Derivative(double x)
    {
        // Central difference: with step h, it prices the bond at x+h and at x−h and divides the
        // gap by 2h, so a step of 0 makes the divisor zero.
        return (Value(x + this.step) - Value(x - this.step)) / (2d * this.step);
    }

    public override double Value(double x)
    {
        return (double)FinancialFunctions.BondPrice(this.settlement, this.maturity, this.rate, x, this.period, this.frequency, this.basis) - this.targetPrice;
    }

    internal object Solve(double guess)
    {
        int status = 0;
        object result = Solve(guess, 1e-07, 20, out status);
        // Any nonzero status discards the result and returns the output of RecordTableEnumerator.b
        // instead.
        if (status == 0)
        {
            return result;
        }
        return RecordTableEnumerator.b("", 6);
    }
}
