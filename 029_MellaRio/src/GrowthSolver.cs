/// <summary>
/// Evaluates a loan-style balance equation at a trial rate, from stored periods, present value,
/// payment, future value and payment timing, and supplies its derivative with respect to rate. The
/// six-argument entry point stores those inputs in fields before calling the inherited rate search,
/// so both formulas read the same state during that search.
/// </summary>
internal class GrowthSolver : RateFormulaBase
{
	private double periods;

	private double presentValue;

	private double payment;

	private double futureValue;

	private double paymentType;

	public override double __n5feceb66ffc86f38d952786c(double rate)
	{
		double num = System.Math.Pow(1.0 + rate, periods - 1.0);
		// The first override is the derivative of ComputeValue with respect to rate, with
		// (1+rate)^(periods-1) factored out and payment/rate² split off; rate 0 divides by zero.
		double num2 = payment / (rate * rate);
		return (periods * presentValue + periods * payment * (paymentType + 1.0 / rate) - payment / rate - num2) * num + num2;
	}

	public override double ComputeValue(double rate)
	{
		double num = System.Math.Pow(1.0 + rate, periods);
		return presentValue * num + payment * (1.0 + rate * paymentType) * (num - 1.0) / rate + futureValue;
	}

	internal object __n5feceb66ffc86f38d952786c(double periodCount, double paymentAmount, double present, double future, double type, double guess)
	{
		int status;
		object result;
		periods = periodCount;
		payment = paymentAmount;
		presentValue = present;
		futureValue = future;
		paymentType = type;
		status = 0;
		// The guess, a tolerance of 1E-07 and a limit of 20 go to the base search; any nonzero
		// status makes the method return the CellsColor.b value instead of a number.
		result = __n5feceb66ffc86f38d952786c(guess, 1E-07, 20, out status);
		if (status == 0)
		{
			return result;
		}
		return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9);
	}
}
