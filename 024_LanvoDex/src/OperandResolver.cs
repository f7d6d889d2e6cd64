/*
 * Turns an operand into a number: a non-NaN invariant-culture parse wins, otherwise the context
 * supplies the value.
 */
using System;

internal class OperandResolver {
    public static double Resolve(string operand, Canvas3 context) {
        double value = NumberFormatter.ParseDoubleInvariant(operand);
        if (!Double.IsNaN(value)) {
            return value;
        }
        return context.ᜀ(operand);
    }
}
