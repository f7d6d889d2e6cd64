/*
 * Media condition on colour depth. With a value it matches one exact bits-per-colour count;
 * without one it matches any colour output.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class ColorCondition : ValueCondition, IMediaCondition
{
	public ColorCondition(CssNode featureNode, CssNode valueNode) : base (featureNode, valueNode)
	{
		// Negative bit counts are rejected when the condition is constructed.
		if (this.GetIntValue () < 0)
		{
			throw new CssParseException (valueNode);
		}
	}

	public ColorCondition(CssNode featureNode) : base (featureNode, 0)
	{
	}
	public override bool Matches (IMediaContext context)
	{
		int requiredBits = this.GetIntValue ();
		// Zero, from the value-less form or an explicit 0, means any colour: more than 0 bits
		// matches.
		if (0 == requiredBits)
		{
			return context.GetColorInfo ().GetBitsPerColor () > requiredBits;
		}
		return context.GetColorInfo ().GetBitsPerColor () == requiredBits;
	}
}
