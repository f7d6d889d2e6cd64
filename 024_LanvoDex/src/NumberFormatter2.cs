internal partial class NumberFormatter2
{
    /// <summary>
    /// The pattern drops trailing zeros and rounds to at most five decimals, so 2.5f gives "2.5"
    /// and 3f gives "3", with the separators taken from Culture.
    /// </summary>
    internal static string FormatFloat(float A_0)
	{
		return A_0.ToString("0.#####", NumberFormatter2.Culture);
	}

    internal static string FormatValue(float A_0)
	{
		return NumberFormatter2.FormatFloat(A_0) + ".";
	}

    /// <summary>
    /// The int overloads append the suffix to the plain integer text without going through Culture.
    /// </summary>
    internal static string FormatValue(int A_0)
	{
		return A_0 + ".";
	}

    internal static string FormatSpaced(float A_0)
	{
		return NumberFormatter2.FormatFloat(A_0) + ";";
	}

    internal static string FormatSpaced(int A_0)
	{
		return A_0 + ";";
	}

    internal static System.Globalization.CultureInfo Culture = System.Globalization.CultureInfo.CreateSpecificCulture("");
}
