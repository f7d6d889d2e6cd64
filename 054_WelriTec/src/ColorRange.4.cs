/*
 * Models an inclusive box in RGB space between a dark and a light bound, built either from a
 * center color widened by a tolerance or from two explicit bounds. Contains tests whether a
 * color's red, green and blue each fall inside that box, and alpha is never compared. An empty
 * color given to either constructor throws ArgumentNullException.
 */
using System;
using System.Drawing;
internal class ColorRange {
    // Fields
    private readonly Color lightColor;
    private readonly Color darkColor;
    // Constructors
    public ColorRange(Color color, int tolerance) {
        int index = 16;
        if (color.IsEmpty) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", index));
        }
        // Each channel moves by tolerance and is clamped to 0..255, with alpha fixed at 255; for
        // example R=250 with tolerance 10 gives dark 240 and light 255.
        this.darkColor = Color.FromArgb(0xff, Math.Max((int)(color.R - tolerance), 0), Math.Max((int)(color.G - tolerance), 0), Math.Max((int)(color.B - tolerance), 0));
        this.lightColor = Color.FromArgb(0xff, Math.Min((int)(color.R + tolerance), 0xff), Math.Min((int)(color.G + tolerance), 0xff), Math.Min((int)(color.B + tolerance), 0xff));
    }
    /// <summary>
    /// Nothing orders the two bounds, so a channel whose dark value exceeds its light value matches
    /// no color.
    /// </summary>
    public ColorRange(Color dark, Color light) {
        int index = 0;
        if (dark.IsEmpty || light.IsEmpty) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", index));
        }
        this.darkColor = dark;
        this.lightColor = light;
    }
    // Properties
    public Color DarkColor {
        get {
            return this.darkColor;
        }
    }
    public Color LightColor {
        get {
            return this.lightColor;
        }
    }
    // Methods
    public bool Contains(Color color) {
        return this.Contains((int)color.R, (int)color.G, (int)color.B);
    }
    public bool Contains(int red, int green, int blue) {
        if (red < this.DarkColor.R || red > this.LightColor.R) {
            return false;
        }
        if (green < this.DarkColor.G || green > this.LightColor.G) {
            return false;
        }
        if (blue < this.DarkColor.B) {
            return false;
        }
        return blue <= this.LightColor.B;
    }
    public override int GetHashCode() {
        Color color = this.darkColor;
        return color.GetHashCode() * 0x18d ^ this.lightColor.GetHashCode();
    }
}
