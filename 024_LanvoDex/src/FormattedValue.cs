/*
 * Holds one string value, either formatted from a double or taken as given, and parses it back to
 * a double with a caller-supplied number format.
 */
#region Using Directives





#endregion Using Directives

internal class FormattedValue
{
	private readonly string value;

	internal FormattedValue(double A_0)
	{
		value = NumberFormatter2.atfq(A_0);
	}

	internal FormattedValue(string A_0)
	{
		int num = 12;
		// Input that fails HasText is not stored; the value comes from PdfNamedAction.b instead.
		if (!GeneralUtils.HasText(A_0))
		{
			value = LanvoDex.Actions.PdfNamedAction.b("", num);
		}
		else
		{
			value = A_0;
		}
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal string Text()
	{
		return value;
	}

	internal double ToDouble(NumberFormat3 A_0)
	{
		return NumberParser.rqi(value, A_0);
	}
}
