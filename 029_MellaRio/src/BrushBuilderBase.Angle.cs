// The gradient builder's float angle, which its callers set and read through the interface (EntryIndexer.WriteCell WriteColorStops,
// EntryIndexer.WriteGradientFill WriteGradientFill/WriteColorBlend: SetAngle/GetAngle) and which BrushBuilderBase does not declare: on the one
// implementer GradientBrushBuilder2 it is its one float member, Angle (the linear brush's angle in degrees).
internal partial interface BrushBuilderBase
{
    void SetAngle(float value);

    float GetAngle();
}

internal partial class GradientBrushBuilder2
{
    void BrushBuilderBase.SetAngle(float value)
    {
        Angle = value;
    }

    float BrushBuilderBase.GetAngle()
    {
        return Angle;
    }
}
