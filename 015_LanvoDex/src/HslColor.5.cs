/*
 * Converts between an adw color and hue, saturation and luminosity. The adw constructor scales the
 * three channel values by 1/255 and derives the HSL triple. ToColor rebuilds channel values from
 * the stored fields through HueToComponent and passes them to adw.ᜀ.
 */
using System;

#nullable disable
#pragma warning disable 1591

internal class HslColor
{
  private double hue;
  private double luminosity;
  private double saturation;

  public HslColor(double hue, double saturation, double luminosity)
  {
    this.Hue = hue;
    this.Saturation = saturation;
    this.Luminosity = luminosity;
  }

  public HslColor(adw color)
  {
    double red = color.ᜃ() / 255.0;
    double green = color.ᜆ() / 255.0;
    double blue = color.ᜄ() / 255.0;
    double max = Math.Max(Math.Max(red, green), blue);
    double min = Math.Min(Math.Min(red, green), blue);
    double average = (max + min) / 2.0;
    this.luminosity = average;
    this.hue = average;
    this.saturation = average;
    // When max equals min the color is a grey, so hue and saturation are zeroed.
    if (max != min)
    {
      double delta = max - min;
      this.saturation = this.luminosity > 0.5 ? delta / (2.0 - max - min) : delta / (max + min);
      // Hue is first found in sixths of the circle and divided by 6 at the end: 0,255,0 gives 2,
      // then 1/3. Adding 6 when green < blue keeps the first branch non-negative, as with
      // 255,0,128 giving about 5.5, then about 0.917.
      if (red == max)
        this.hue = (green - blue) / delta + (green < blue ? 6.0 : 0.0);
      else if (green == max)
        this.hue = (blue - red) / delta + 2.0;
      else if (blue == max)
        this.hue = (red - green) / delta + 4.0;
    }
    else
    {
      this.hue = 0.0;
      this.saturation = 0.0;
    }
    this.hue /= 6.0;
  }

  public double Hue
  {
    get => this.hue;
    set => this.hue = sprᝠ.ᜁ(value, 0.0, 1.0);
  }

  public double Saturation
  {
    get => this.saturation;
    set => this.saturation = sprᝠ.ᜁ(value, 0.0, 1.0);
  }

  public double Luminosity
  {
    get => this.luminosity;
    set => this.luminosity = sprᝠ.ᜁ(value, 0.0, 1.0);
  }

  public adw ToColor()
  {
    double red;
    double green;
    double blue;
    // Zero luminosity gives black and zero saturation gives a grey. Otherwise p and q bound the
    // channel range, and each channel samples the hue shifted by +1/3, 0 or -1/3. With luminosity
    // 0.5, saturation 1 and hue 0, q is 1 and p is 0, giving 255,0,0.
    if (this.luminosity == 0.0)
    {
      red = 0.0;
      green = 0.0;
      blue = 0.0;
    }
    else if (this.saturation == 0.0)
    {
      red = this.luminosity;
      green = this.luminosity;
      blue = this.luminosity;
    }
    else
    {
      double q = this.luminosity >= 0.5 ? this.luminosity + this.saturation - this.luminosity * this.saturation : this.luminosity * (1.0 + this.saturation);
      double p = 2.0 * this.luminosity - q;
      red = HslColor.HueToComponent(p, q, this.hue + 0.33333333333333331);
      green = HslColor.HueToComponent(p, q, this.hue);
      blue = HslColor.HueToComponent(p, q, this.hue - 0.33333333333333331);
    }
    // The casts truncate, so 0.999 scales to 254 rather than 255.
    return adw.ᜀ((int) (255.0 * red), (int) (255.0 * green), (int) (255.0 * blue));
  }

  private static double HueToComponent(double p, double q, double t)
  {
    // A single add or subtract brings t back into 0..1, which is enough for the ±1/3 offsets when
    // hue lies in 0..1.
    if (t < 0.0)
      ++t;
    if (t > 1.0)
      --t;
    if (t < 0.16666666666666666)
      return p + (q - p) * 6.0 * t;
    if (t < 0.5)
      return q;
    return t < 0.66666666666666663 ? p + (q - p) * (0.66666666666666663 - t) * 6.0 : p;
  }
}
