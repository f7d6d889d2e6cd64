/*
 * Maps one String to another through Transform; null handling is left open.
 */
using System;

internal interface ITextTransformer
{
	String Transform(String text);
}
