// SolidBrush2's colour getter (its property CreateDefault) under the names its callers under the ChildInfo name use: 024 BrushFactory.2 GetColor, ReferenceRewriter abaz.
internal partial class SolidBrush2
{
    public ArgbColor GetColor() { return CreateDefault; }

    public ArgbColor abaz() { return CreateDefault; }
}
