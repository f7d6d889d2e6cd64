/*
 * Solves pv·(1+r)^n + pmt·(1+r·type)·((1+r)^n − 1)/r + fv = 0 for the rate r. Calculate must run
 * first: it stores the terms in the fields that Value and Derivative read, then starts the
 * inherited Solve from the guess.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class GrowthRateSolver : NumericFunction
{
    private double periods;

    private double presentValue;

    private double payment;

    private double futureValue;

    private double paymentType;

    public GrowthRateSolver()
    {
    }

    /// <summary>
    /// Exact derivative of Value: the product rule gives n·pv·(1+r)^(n−1) plus payment terms,
    /// regrouped here around pmt/r². At x = 0 this divides by zero.
    /// </summary>
    public override double Derivative(double x)
    {
        double growth = Math.Pow(1.0 + x, this.periods - 1.0);
        double paymentTerm = this.payment / (x * x);
        double slope = this.periods * this.presentValue + this.periods * this.payment * (this.paymentType + 1.0 / x) - this.payment / x - paymentTerm;
        return slope * growth + paymentTerm;
    }

    public override double Value(double value)
    {
        double num = Math.Pow(1.0 + value, this.periods);
        return this.presentValue * num + this.payment * (1.0 + value * this.paymentType) * (num - 1.0) / value + this.futureValue;
    }

    internal object Calculate(double periods, double payment, double presentValue, double futureValue, double paymentType, double guess)
    {
        this.periods = periods;
        this.payment = payment;
        this.presentValue = presentValue;
        this.futureValue = futureValue;
        this.paymentType = paymentType;
        int num = default(int);
        object result = this.Solve(guess, 1E-07, 20, out num);
        if (num == 0)
        {
            return result;
        }
        return RecordTableEnumerator.GetString("", 10);
    }
}
