/*
 * Turns a whole string or a single char into a System.Collections.BitArray.
 */
using System.Collections;

internal interface IBitEncoder
{
	BitArray Encode(string text);
	BitArray Encode(char character);
}
