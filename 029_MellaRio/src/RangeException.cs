/*
 * A serializable ApplicationException subclass holding a fixed message prefix that ends in a
 * space.
 */
using System;

[Serializable]
internal partial class RangeException : ApplicationException
{
	private const string InvalidRangeMessage = "Invalid range. ";
}
