/*
 * Declares an exception type that carries no message or data of its own.
 */
using System;

internal class CalculationException : Exception
{
    public CalculationException()
    {
    }

}
