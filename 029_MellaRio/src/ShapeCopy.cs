internal partial class ShapeCopy : ExtendedFormat2
{
    public ShapeCopy(ExtendedFormat2 A_0) : base(A_0.AppImplementation, A_0.Parent)
    {
        A_0.CopyStyleFrom(this);
        // The copy gets its own font built from the source's font, so editing it leaves the source
        // untouched.
        this.qqv = base.AppImplementation.tex(A_0.__n5feceb66ffc86f38d952786c());
        // Reset so the copy is not tied to the source's format index.
        this.SetFormatIndex(-1);
        this.InitializeOColors();
        this.CopyOColorsFrom(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override MellaRio.Core.IFont __n5feceb66ffc86f38d952786c()
    {
        return this.qqv;
    }
}
