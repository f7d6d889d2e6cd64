internal partial class ShapeCopy : ExtendedFormat2
{
    public ShapeCopy(ExtendedFormat2 A_0) : base(A_0.AppImplementation, A_0.Parent)
    {
        A_0.CopyStyleFrom(this);
        // The font is converted once through tex from the source's font and then returned by Font.
        this.qqv = base.AppImplementation.tex(A_0.Font);
        this.SetFormatIndex(-1);
        // Colors are initialized before they are copied from A_0.
        this.InitializeOColors();
        this.CopyOColorsFrom(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override MellaRio.Core.IFont Font
    {
        get { return this.qqv; }
    }
}
