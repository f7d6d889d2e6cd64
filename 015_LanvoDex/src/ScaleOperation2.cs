internal partial class ScaleOperation2 : ItemSourceBase
{
    public ScaledValue GetScale()
    {
        ScaledValue result = this.scale;
        return result;
    }

    public void SetScale(ScaledValue A_0)
    {
        this.scale = A_0;
    }

    /// <summary>
    /// Each call builds a new ScalingTransform from the scale's current Value().
    /// </summary>
    public override TransformBase2 GetItems()
    {
        ScalingTransform result = new ScalingTransform(this.scale.Value());
        return result;
    }

    /// <summary>
    /// Defaults to a scale value of 1.0 until SetScale is called.
    /// </summary>
    public ScaleOperation2()
    {
        this.scale = ScaledValue.FromValue(1.0);
    }
}
