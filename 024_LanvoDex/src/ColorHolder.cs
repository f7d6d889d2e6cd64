/*
 * Wraps a System.Drawing.Color behind ColorValue, reading each channel back as a byte and letting
 * the alpha or the whole colour be replaced.
 */
using System.Drawing;

internal class ColorHolder : ColorValue  {
    private Color color;

    public ColorHolder(byte red, byte green, byte blue) {
      this.color = Color.FromArgb(red, green, blue);
    }

    public ColorHolder(Color color) {
      this.color = color;
    }

    public ColorHolder() {
      this.color = Color.Empty;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte Red() {
      return this.color.R;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte Green() {
      return this.color.G;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte Blue() {
      return this.color.B;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public object BoxedColor() {
      return this.color;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void BoxedColor(object value) {
      // The unboxing cast throws if the value is not a Color, including when it is null.
      this.color = (Color) value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte Alpha() {
      return this.color.A;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetAlpha(byte alpha) {
      // Color.FromArgb(alpha, color) keeps the red, green and blue of the current colour and
      // replaces only its alpha.
      this.color = Color.FromArgb(alpha, this.color);
    }

    public ColorValue Clone() {
      // Copying alpha separately is needed because FromArgb with three channels always gives alpha
      // 255, so a colour at alpha 40 would otherwise clone as opaque.
      ColorHolder lchColorExt = new ColorHolder(Red(), Green(), Blue());
      lchColorExt.SetAlpha(Alpha());
      return lchColorExt;
    }
  }
