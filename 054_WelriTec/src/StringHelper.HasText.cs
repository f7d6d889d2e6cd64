// StringHelper members its callers name and no copy holds: the has-text test under its several names, and the argument check.
using System;

internal partial class StringHelper
{
	// nns/gnq/ᜋ/HasText/IsNotEmpty: true when the text is set and not empty (callers: "if (gnq(asciiFont)) format.FontNameAscii = asciiFont",
	// "hasDataSource = ᜋ(settings...)"), the test SupportUtils.HasText makes.
	internal static bool nns(string A_0)
	{
		return SupportUtils.HasText(A_0);
	}

	internal static bool gnq(string A_0)
	{
		return SupportUtils.HasText(A_0);
	}

	internal static bool ᜋ(string A_0)
	{
		return SupportUtils.HasText(A_0);
	}

	internal static bool HasText(string A_0)
	{
		return SupportUtils.HasText(A_0);
	}

	internal static bool IsNotEmpty(string A_0)
	{
		return SupportUtils.HasText(A_0);
	}

	// CheckNotNull(value, "value") in property setters: a null value is refused.
	internal static void CheckNotNull(object A_0, string A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(A_1);
		}
	}
}
