// Other names under which the callers (record copier, style merger, border styles) copy one colour onto another: both
// forward to ColorValue2.CopyFrom (ColorValue2.cs).
internal partial class ColorValue2
{
	internal void fqf(ColorValue2 other) => this.CopyFrom(other);

	internal void amze(ColorValue2 other) => this.CopyFrom(other);

	// With no argument fqf asks whether the colour is automatic (writers then leave it out, fonts give index 32767).
	internal bool fqf() => this.IsSystem();
}
