/*
 * Pairs a string key and value with an integer weight.
 */
using System;

internal struct LocaleEntry
{
	public System.String Key;
	public System.String Value;
	public System.Int32 Weight;
}
