/// <summary>
/// Finds the value x at which FinancialFunctions.iib, given the stored dates, rate and terms,
/// equals the target price. It hands a residual and a central-difference derivative to the
/// inherited FindRoot. SolveRate starts the search from a guess and turns a failed search into an
/// error value.
/// </summary>
internal class YieldSolver : NumericFunction
{
    private System.DateTime settlement;

    private System.DateTime maturity;

    private System.DateTime issue;

    private System.DateTime firstCoupon;

    private double rate;

    private int redemption;

    private int frequency;

    private int basis;

    private double targetPrice;

    private double step;

    public YieldSolver(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, int redemption, int frequency, int basis, double targetPrice, double step)
    {
        this.settlement = settlement;
        this.maturity = maturity;
        this.issue = issue;
        this.firstCoupon = firstCoupon;
        this.rate = rate;
        this.redemption = redemption;
        this.frequency = frequency;
        this.basis = basis;
        this.targetPrice = targetPrice;
        this.step = step;
    }

    public override double Derivative(double x)
    {
        // Central difference with half-width step; e.g. step 0.001 at x 0.05 evaluates residuals
        // at 0.051 and 0.049 and divides by 0.002.
        return (Residual(x + step) - Residual(x - step)) / (2.0 * step);
    }

    public override double Residual(double x)
    {
        // Zero when the computed price equals the target, and positive when the target is above
        // the computed price.
        return targetPrice - (double)FinancialFunctions.iib(settlement, maturity, issue, firstCoupon, rate, x, redemption, frequency, basis);
    }

    internal object SolveRate(double guess)
    {
        int error;
        object result;
        error = 0;
        // Tolerance 1E-07 with at most 20 iterations; any nonzero error code makes the method
        // return the value below instead of the root.
        result = FindRoot(guess, 1E-07, 20, out error);
        if (error == 0)
        {
            return result;
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
    }
}
