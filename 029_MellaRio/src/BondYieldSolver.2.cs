/*
 * Finds the yield at which FinancialFunctions.Price, given fixed bond terms, equals a target
 * price, by handing itself to the inherited NumericFunction solver. Value returns price minus
 * target, so its root is the wanted yield, and Derivative estimates the slope from two Value
 * calls. All inputs are fixed at construction, so each instance serves one bond and one target.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class BondYieldSolver : NumericFunction
{
    private DateTime settlement;

    private DateTime maturity;

    private double rate;

    private int redemption;

    private int frequency;

    private int basis;

    private double targetPrice;

    private double step;

    public BondYieldSolver(DateTime settlement, DateTime maturity, double rate, int redemption, int frequency, int basis, double targetPrice, double step)
    {
        this.settlement = settlement;
        this.maturity = maturity;
        this.rate = rate;
        this.redemption = redemption;
        this.frequency = frequency;
        this.basis = basis;
        this.targetPrice = targetPrice;
        this.step = step;
    }

    /// <summary>
    /// Central difference around x: with step 0.001 and x 0.05 this is (Value(0.051) -
    /// Value(0.049)) / 0.002.
    /// </summary>
    public override double Derivative(double x)
    {
        return (Value(x + this.step) - Value(x - this.step)) / (2.0 * this.step);
    }

    public override double Value(double value)
    {
        return FinancialFunctions.Price(this.settlement, this.maturity, this.rate, value, this.redemption, this.frequency, this.basis) - this.targetPrice;
    }

    internal object SolveForYield(double guess)
    {
        int errorCode = default(int);
        object result = this.Solve(guess, 1E-07, 20, out errorCode);
        if (errorCode == 0)
        {
            return result;
        }
        return RecordTableEnumerator.GetString("", 7);
    }
}
