/*
 * Solves the annuity balance equation for the rate x. Value is f(x) = pv·(1+x)^n +
 * pmt·(1+x·type)·((1+x)^n − 1)/x + fv, and Derivative is its exact slope, both for the inherited
 * NewtonRootSolver search. Solve stores its inputs in fields before searching, because both
 * functions read them.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Finds the interest rate per period of an annuity.
/// </summary>
internal class GrowingAnnuitySolver : NewtonRootSolver
{
    private double periods;
    private double presentValue;
    private double payment;
    private double futureValue;
    private double type;

    public GrowingAnnuitySolver()
    {
    }

    public override double Derivative(double x)
    {
        double growth = Math.Pow(1d + x, this.periods - 1d);
        double paymentTerm = this.payment / (x * x);
        double factor = this.periods * this.presentValue + this.periods * this.payment * (this.type + 1d / x) - this.payment / x - paymentTerm;
        return factor * growth + paymentTerm;
    }

    public override double Value(double x)
    {
        double growth = Math.Pow(1d + x, this.periods);
        // Example: n=1, pv=−100, pmt=0, fv=110 and type=0 give f(x) = 110 − 100(1+x), which is
        // zero at x = 0.1. At x = 0 the payment term is 0/0.
        return this.presentValue * growth + this.payment * (1d + x * this.type) * (growth - 1d) / x + this.futureValue;
    }

    internal object Solve(double periods, double payment, double presentValue, double futureValue, double type, double guess)
    {
        this.periods = periods;
        this.payment = payment;
        this.presentValue = presentValue;
        this.futureValue = futureValue;
        this.type = type;
        int status = 0;
        object result = Solve(guess, 1e-07, 20, out status);
        if (status == 0)
        {
            return result;
        }
        return RecordTableEnumerator.b("", 4);
    }
}
