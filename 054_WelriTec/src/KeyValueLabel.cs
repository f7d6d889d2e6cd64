/*
 * Bundles key, value and label strings, assigned in argument order, into mutable fields.
 */
using System.Runtime.CompilerServices;

internal class KeyValueLabel
{
	internal string Key;

	internal string Value;

	internal string Label;

	internal KeyValueLabel(string A_0, string A_1, string A_2)
	{
		Key = A_0;
		Value = A_1;
		Label = A_2;
	}
}
