using System;

internal class SqrtAbsFunction : IScaleConverter {
    public double __n5feceb66ffc86f38d952786c(double value) {
        return Math.Sqrt(Math.Abs(value));
    }
}
