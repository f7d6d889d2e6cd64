/*
 * Converts angle through UnitConverter.DegreesFromAngleUnits, then returns value times Math.Sin of
 * the result.
 */
using System;

internal class ScaledSineFunction : MathBase {
    public double __n5feceb66ffc86f38d952786c(double value, double angle) {
        angle = UnitConverter.DegreesFromAngleUnits(angle);
        return value * Math.Sin(angle);
    }
}
