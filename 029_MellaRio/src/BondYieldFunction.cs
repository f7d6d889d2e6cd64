/*
 * Solves for the yield at which a bond with an odd first coupon period prices to a target price,
 * using the inherited Newton solver. Value is the target price minus
 * FinancialFunctions.OddFirstCouponPrice at a trial yield, so its root is the matching yield. All
 * inputs are fixed at construction.
 */
using System;

internal class BondYieldFunction : NewtonRootSolver
{
	private DateTime settlement;

	private DateTime maturity;

	private DateTime issue;

	private DateTime firstCoupon;

	private double rate;

	private int redemption;

	private int frequency;

	private int basis;

	private double price;

	private double delta;

	public BondYieldFunction(DateTime settlementDate, DateTime maturityDate, DateTime issueDate, DateTime firstCouponDate, double couponRate, int redemptionValue, int couponFrequency, int dayCountBasis, double targetPrice, double step)
	{
		settlement = settlementDate;
		maturity = maturityDate;
		issue = issueDate;
		firstCoupon = firstCouponDate;
		rate = couponRate;
		redemption = redemptionValue;
		frequency = couponFrequency;
		basis = dayCountBasis;
		price = targetPrice;
		delta = step;
	}

	public override double Derivative(double yield)
	{
		// Central difference: with delta 0.0001 this prices the bond at yield±0.0001 and divides
		// by 0.0002, so each slope costs two pricings.
		return (Value(yield + delta) - Value(yield - delta)) / (2.0 * delta);
	}

	public override double Value(double yield)
	{
		return price - (double)FinancialFunctions.OddFirstCouponPrice(settlement, maturity, issue, firstCoupon, rate, yield, redemption, frequency, basis);
	}

	internal object SolveYield(double guess)
	{
		int key = 19;
		int status = 0;
		// Tolerance 1E-07 and at most 20 iterations; only status 0 returns the numeric yield, any
		// other status returns the RecordTableEnumerator.b string for key 19.
		object result = Solve(guess, 1E-07, 20, out status);
		if (status == 0)
		{
			return result;
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
	}
}
