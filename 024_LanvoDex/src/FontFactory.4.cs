/*
 * Builds sized fonts through chained overloads: privateFontPath defaults to null and
 * fontManifestStyle to style. The abstract CreateFont then builds the base font with
 * fontManifestStyle, while ScaledFont receives the size and the requested style.
 */
using System.Drawing;

internal abstract class FontFactory {
    public abstract TrueTypeFont3 CreateFont(string name, FontStyle style, string privateFontPath);

    public ScaledFont CreateFont(string name, float size, FontStyle style) {
        return this.CreateFont(name, size, style, null);
    }

    public ScaledFont CreateFont(string name, float size, FontStyle style, string privateFontPath) {
        return this.CreateFont(name, size, style, privateFontPath, style);
    }

    public ScaledFont CreateFont(string name, float size, FontStyle style, string privateFontPath, FontStyle fontManifestStyle) {
        return new ScaledFont(size, style, this.CreateFont(name, fontManifestStyle, privateFontPath));
    }
}
