/*
 * Builds a new point that keeps the first three components and scales only the fourth by the
 * settings scale.
 */
using System;

internal class ScalingTransform : TransformBase {

    #region Methods (2) 

    // Public Methods (1) 

    public override CoordinatePoint Transform(CoordinatePoint A_0)
    {
        // For example, a fourth component of 2 with scale 3 gives Normalize(6).
        return new CoordinatePoint(A_0.GetFirst(), A_0.GetSecond(), A_0.GetThird(), MathUtil.Normalize((A_0.GetFourth() * (GetSettings().GetScale()))));
    }

    // Protected Methods (1) 

    protected override TransformBase CreateInstance()
    {
        return new ScalingTransform();
    }

    #endregion Methods 

}
