/*
 * Builds smooth pseudo-random values for 1D or 2D coordinates by summing several octaves of value
 * noise. Fractal1D and Fractal2D walk the octaves, and each octave samples Noise1D or Noise2D at a
 * higher frequency with less weight. Those methods hash the integer lattice points around the
 * input through HashNoise or HashNoise2D and blend them with the cosine Interpolate. The same
 * input always gives the same output, because the instance state is only the four tuning fields.
 */
using System;

internal class FractalNoise
{
  private double frequency = 0.0625;
  private double amplitude = 1.0;
  private double persistence = 0.65;
  private int octaves = 4;

  public FractalNoise()
  {
  }

  public FractalNoise(double frequency, double amplitude, double persistence, int octaves)
  {
    this.frequency = frequency;
    this.amplitude = amplitude;
    this.persistence = persistence;
    this.octaves = octaves;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double Frequency() => this.frequency;

  [System.Runtime.CompilerServices.SpecialName]
  public void Frequency(double value) => this.frequency = value;

  [System.Runtime.CompilerServices.SpecialName]
  public double Amplitude() => this.amplitude;

  [System.Runtime.CompilerServices.SpecialName]
  public void Amplitude(double value) => this.amplitude = value;

  [System.Runtime.CompilerServices.SpecialName]
  public double Persistence() => this.persistence;

  [System.Runtime.CompilerServices.SpecialName]
  public void Persistence(double value) => this.persistence = value;

  [System.Runtime.CompilerServices.SpecialName]
  public int Octaves() => this.octaves;

  /// <summary>
  /// Only this setter clamps to at least 1; the constructor stores octaves as given, so 0 or a
  /// negative count there makes both fractal methods return 0.0.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public void Octaves(int value) => this.octaves = Math.Max(1, value);

  /// <summary>
  /// With the defaults, the four octaves sample at frequencies 0.0625, 0.125, 0.25 and 0.5, with
  /// weights 1, 0.65, 0.4225 and 0.274625.
  /// </summary>
  public double Fractal1D(double x)
  {
    double freq = this.frequency;
    double amp = this.amplitude;
    double total = 0.0;
    for (int index = 0; index < this.octaves; ++index)
    {
      total += this.Noise1D(x * freq) * amp;
      freq *= 2.0;
      amp *= this.persistence;
    }
    return total;
  }

  public double Fractal2D(double x, double y)
  {
    double freq = this.frequency;
    double amp = this.amplitude;
    double total = 0.0;
    for (int index = 0; index < this.octaves; ++index)
    {
      total += this.Noise2D(x * freq, y * freq) * amp;
      freq *= 2.0;
      amp *= this.persistence;
    }
    return total;
  }

  internal double HashNoise(int x)
  {
    int num1 = x << 13 ^ x;
    // Masking with int.MaxValue clears the sign bit, giving 0 to 2^31-1, and dividing by 2^30 maps
    // that to a range from 1 down to just above -1.
    int num2 = num1 * (num1 * num1 * 15731 + 789221) + 1376312589 & int.MaxValue;
    return 1.0 - (double) num2 / 1073741824.0;
  }

  internal double HashNoise2D(int x, int y)
  {
    // Folds the two coordinates into one integer before hashing, so points along a row differ by 1
    // and points along a column differ by 57.
    int num1 = x + y * 57;
    int num2 = num1 << 13 ^ num1;
    int num3 = num2 * (num2 * num2 * 15731 + 789221) + 1376312589 & int.MaxValue;
    return 1.0 - (double) num3 / 1073741824.0;
  }

  internal double Noise1D(double x)
  {
    // Flooring rounds toward negative infinity, so x = -0.5 gives cell -1 and fraction 0.5.
    int cell = (int) Math.Floor(x);
    double fraction = x - (double) cell;
    return this.Interpolate(this.HashNoise(cell), this.HashNoise(cell + 1), fraction);
  }

  internal double Interpolate(double from, double to, double t)
  {
    // Cosine easing turns t into a weight: t = 0 gives from, t = 1 gives to, and t = 0.5 gives
    // their average, with flat slopes at both ends.
    double d = (1.0 - Math.Cos(t * Math.PI)) * 0.5;
    return from * (1.0 - d) + to * d;
  }

  internal double Noise2D(double x, double y)
  {
    int cellX = (int) Math.Floor(x);
    int cellY = (int) Math.Floor(y);
    double fractionX = x - (double) cellX;
    double fractionY = y - (double) cellY;
    double v00 = this.HashNoise2D(cellX, cellY);
    double v10 = this.HashNoise2D(cellX + 1, cellY);
    double v01 = this.HashNoise2D(cellX, cellY + 1);
    double v11 = this.HashNoise2D(cellX + 1, cellY + 1);
    // Blends along x on both rows, then along y between them, so the result matches the hashed
    // corner values at integer points.
    double top = this.Interpolate(v00, v10, fractionX);
    double bottom = this.Interpolate(v01, v11, fractionX);
    return this.Interpolate(top, bottom, fractionY);
  }
}
