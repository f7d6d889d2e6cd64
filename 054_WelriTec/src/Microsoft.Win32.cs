/*
 * Holds a color range between a dark and a light bound and tests whether a color's red, green and
 * blue each fall inside it, inclusive at both ends; alpha plays no part in the test.
 */
using System;
using System.Drawing;

internal class ColorShade {
    private readonly Color lightColor;
    private readonly Color darkColor;
    /// <summary>
    /// Example: color (100, 200, 250) with delta 20 gives dark (80, 180, 230) and light (120, 220,
    /// 255), each channel clamped to 0..255 and both bounds fully opaque.
    /// </summary>
    public ColorShade(Color color, int delta) {
        int key = 18;
        if (color.IsEmpty) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }

        this.darkColor = Color.FromArgb(255,
				Math.Max(color.R - delta, 0),
				Math.Max(color.G - delta, 0),
				Math.Max(color.B - delta, 0));

        this.lightColor = Color.FromArgb(255,
				Math.Min(color.R + delta, 255),
				Math.Min(color.G + delta, 255),
				Math.Min(color.B + delta, 255));
    }

    public ColorShade(Color dark, Color light) {
        int key = 10;
        if (dark.IsEmpty) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }

        if (light.IsEmpty) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }

        this.darkColor = dark;
        this.lightColor = light;
    }

    public Color DarkColor() {
        return this.darkColor;
    }

    public Color LightColor() {
        return this.lightColor;
    }

    public Boolean Covers(Color color) {
        return CoversRgb(color.R, color.G, color.B);
    }

    public Boolean CoversRgb(Int32 red, Int32 green, Int32 blue) {
        return ((red >= DarkColor().R) && (
            green >= DarkColor().G) && (
            blue >= DarkColor().B) && (
            red <= LightColor().R) && (
            green <= LightColor().G) && (
        blue <= LightColor().B));
    }

    /// <summary>
    /// Dark is multiplied before the XOR, so swapping the two bounds usually changes the hash.
    /// </summary>
    public override Int32 GetHashCode() {
            return (darkColor.GetHashCode() * 397) ^ lightColor.GetHashCode();
        }
}
