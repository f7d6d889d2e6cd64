/*
 * ComputeCheckDigits takes no argument, so its result comes only from implementer state.
 */
using System;

internal interface ICheckDigitCalculator
{
	String ComputeCheckDigits();
}
