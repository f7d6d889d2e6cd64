/*
 * A value type holding lower and upper amounts, a target, cost, floor, ceiling, spread and
 * reserve, with derived figures computed from them. When the reserve is positive, it takes the
 * place of the lower bound in the capacity, ratio and headroom figures.
 */
using System;

internal partial struct FontMetrics
{
	private double lowerBound;

	private double upperBound;

	private double target;

	private double cost;

	private double floor;

	private double ceiling;

	private bool isActive;

	private double spread;

	private double reserve;

	public double LowerBound()
	{
		return lowerBound;
	}

	public void LowerBound(double A_0)
	{
		lowerBound = A_0;
	}

	/// <summary>
	/// When FloatComparer.taldaren(Total, Target, 0.005) is nonzero, half the spread is added. For
	/// example, lower 10 and spread 4 give 12.
	/// </summary>
	internal double AdjustedLower()
	{
		if (FloatComparer.taldaren(Total(), Target(), 0.005) != 0)
		{
			return LowerBound() + HalfSpread();
		}
		return LowerBound();
	}

	/// <summary>
	/// A nonpositive total gives 1. Otherwise this is the reserve's share of capacity if the
	/// reserve is positive, else the lower bound's share. For example, lower 3, upper 1 and no
	/// reserve give 0.75.
	/// </summary>
	internal double Ratio()
	{
		if (Total() <= 0.0)
		{
			return 1.0;
		}
		if (Reserve() > 0.0)
		{
			return Reserve() / Capacity();
		}
		return LowerBound() / Capacity();
	}

	public double UpperBound()
	{
		return upperBound;
	}

	public void UpperBound(double A_0)
	{
		upperBound = A_0;
	}

	internal double AdjustedUpper()
	{
		if (FloatComparer.taldaren(Total(), Target(), 0.005) != 0)
		{
			return UpperBound() + HalfSpread();
		}
		return UpperBound();
	}

	public double Total()
	{
		return lowerBound + upperBound;
	}

	/// <summary>
	/// For example, reserve 5 and upper 2 give 7; with no reserve, the capacity is lower plus
	/// upper.
	/// </summary>
	public double Capacity()
	{
		if (!(Reserve() <= 0.0))
		{
			return Reserve() + upperBound;
		}
		return Total();
	}

	public double Reserve()
	{
		return reserve;
	}

	public void Reserve(double A_0)
	{
		reserve = A_0;
	}

	public double Target()
	{
		return target;
	}

	public void Target(double A_0)
	{
		target = A_0;
	}

	/// <summary>
	/// For example, target 10, lower 4 and reserve 2 give 8.
	/// </summary>
	public double Headroom()
	{
		if (Reserve() <= 0.0)
		{
			return Target();
		}
		return Target() - LowerBound() + Reserve();
	}

	/// <summary>
	/// Clamped at zero, so a total at or above the target gives 0.
	/// </summary>
	public double Shortfall()
	{
		double num = Target() - Total();
		if (num > 0.0)
		{
			return num;
		}
		return 0.0;
	}

	public double Cost()
	{
		return cost;
	}

	public void Cost(double A_0)
	{
		cost = A_0;
	}

	public double Floor()
	{
		return floor;
	}

	public void Floor(double A_0)
	{
		floor = A_0;
	}

	public double Ceiling()
	{
		return ceiling;
	}

	public void Ceiling(double A_0)
	{
		ceiling = A_0;
	}

	public double Combined()
	{
		return CombineMaxima();
	}

	public bool IsActive()
	{
		return isActive;
	}

	public void IsActive(bool A_0)
	{
		isActive = A_0;
	}

	public double Spread()
	{
		return spread;
	}

	public void Spread(double A_0)
	{
		spread = A_0;
	}

	public double HalfSpread()
	{
		return Spread() / 2.0;
	}

	/// <summary>
	/// Takes each bound at least as large as its floor or ceiling. For example, floor 2, lower 1,
	/// ceiling 3 and upper 5 give 2 + 5 = 7.
	/// </summary>
	private double CombineMaxima()
	{
		double num = Math.Max(floor, lowerBound);
		double num2 = Math.Max(ceiling, upperBound);
		return num + num2;
	}

	/// <summary>
	/// Compares only lower, upper, target and spread. The unboxing cast throws for any argument
	/// that is not a boxed FontMetrics.
	/// </summary>
	public override bool Equals(object A_0)
	{
		FontMetrics other = (FontMetrics)A_0;
		if (other.LowerBound() != LowerBound())
		{
			return false;
		}
		if (other.UpperBound() != UpperBound())
		{
			return false;
		}
		if (other.Target() != Target())
		{
			return false;
		}
		return other.Spread() == Spread();
	}
}
