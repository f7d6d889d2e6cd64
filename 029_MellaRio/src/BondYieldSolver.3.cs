/// <summary>
/// Finds the input value at which DayCountCalculator.atsb, given the stored settlement, maturity,
/// rate, redemption, frequency and basis, returns targetValue. Residual gives atsb minus
/// targetValue, and the one-argument override estimates its slope by a central difference: with
/// step 0.001 it divides Residual(v+0.001) − Residual(v−0.001) by 0.002. Solve passes the guess
/// with 1e-07 and 20 to the inherited overload and returns its result only when status comes back
/// zero; otherwise it returns CellsColor.b("", 9).
/// </summary>
internal class BondYieldSolver : RateFormulaBase
{
    private System.DateTime settlement;
    private System.DateTime maturity;
    private double rate;
    private int redemption;
    private int frequency;
    private int basis;
    private double targetValue;
    private double step;
    public BondYieldSolver(System.DateTime settlement, System.DateTime maturity, double rate, int redemption, int frequency, int basis, double targetValue, double step)
    {
        this.settlement = settlement;
        this.maturity = maturity;
        this.rate = rate;
        this.redemption = redemption;
        this.frequency = frequency;
        this.basis = basis;
        this.targetValue = targetValue;
        this.step = step;
    }
    public override double __n5feceb66ffc86f38d952786c(double value)
    {
        return (Residual(value + step) - Residual(value - step)) / (2d * step);
    }
    public override double Residual(double value)
    {
        return (double)DayCountCalculator.atsb(settlement, maturity, rate, value, redemption, frequency, basis) - targetValue;
    }
    internal object Solve(double guess)
    {
        int status;
        object result;
        status = 0;
        result = __n5feceb66ffc86f38d952786c(guess, 1e-07, 20, out status);
        if (status == 0)
        {
            return result;
        }
        return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9);
    }
}
