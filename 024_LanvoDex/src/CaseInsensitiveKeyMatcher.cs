/*
 * Scores a context by the first declaration whose aqrs() equals the key, which is upper-cased once
 * in the constructor.
 */
using System;
using System.Runtime.CompilerServices;

internal class CaseInsensitiveKeyMatcher : Condition
{
	public CaseInsensitiveKeyMatcher(string key)
	{
		adtr = key.ToUpper();
	}

	protected internal override double ComputeMatchScore(RenderContext3 context)
	{
		foreach (Declaration current in context.atim())
		{
			if (current.aqrs().Equals(this.adtr))
			{
				return current.aqrr();
			}
		}
		// NaN, not zero, signals that no declaration matched.
		return double.NaN;
	}

	public override string GetKey()
	{
		return this.adtr;
	}
}
