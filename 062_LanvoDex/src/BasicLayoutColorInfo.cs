/*
 * Holds an image's colour bytes, alpha bytes and format flags, all fixed by a constructor and
 * exposed only through getters.
 */
using LanvoDex.General.Paper.Drawing.Images;

/// <summary>
/// 图像颜色数据。
/// </summary>
internal class BasicLayoutColorInfo
{
  private readonly byte[] _colorValue;
  private readonly byte[] _alphaValue;
  private readonly bool _hasAlpha;
  private readonly ColorModel _colorModel;
  private readonly int _bitsPerPixel;
  private readonly bool _isWindowsBmp8WithPalette;

  /// <summary>
  /// Chains to the five-argument constructor first and then sets the palette flag. The
  /// five-argument form leaves that flag false.
  /// </summary>
  public BasicLayoutColorInfo(byte[] colorValue, byte[] alphaValue, bool hasAlpha, bool isWindowsBmp8WithPalette, ColorModel colorModel, int bitsPerPixel)
    : this(colorValue, alphaValue, hasAlpha, colorModel, bitsPerPixel)
  {
    _isWindowsBmp8WithPalette = isWindowsBmp8WithPalette;
  }

  public BasicLayoutColorInfo(byte[] colorValue, byte[] alphaValue, bool hasAlpha, ColorModel colorModel, int bitsPerPixel)
  {
    // The arrays are stored by reference, so Data and AlphaMask return the same arrays the caller
    // passed in.
    _colorValue = colorValue;
    _alphaValue = alphaValue;
    _hasAlpha = hasAlpha;
    _colorModel = colorModel;
    _bitsPerPixel = bitsPerPixel;
  }

  #region 公共属性...
  /// <summary>
  /// 数据。
  /// </summary>
  public byte[] Data
  {
    get { return _colorValue; }
  }
  /// <summary>
  /// alpha 遮罩。
  /// </summary>
  public byte[] AlphaMask
  {
    get { return _alphaValue; }
  }
  /// <summary>
  /// 是否插值。
  /// </summary>
  public bool IsInterpolated
  {
    // Returns the hasAlpha constructor argument.
    get { return _hasAlpha; }
  }
  /// <summary>
  /// 是否是图像遮罩。
  /// </summary>
  internal bool IsImageMask
  {
    // Returns the isWindowsBmp8WithPalette argument, which is false unless the six-argument
    // constructor was used.
    get { return _isWindowsBmp8WithPalette; }
  }
  /// <summary>
  /// 颜色模式。
  /// </summary>
  internal ColorModel ColorModel
  {
    get { return _colorModel; }
  }
  /// <summary>
  /// 每个分量的位数。
  /// </summary>
  internal int BitsPerComponent
  {
    // Returns the bitsPerPixel constructor argument.
    get { return _bitsPerPixel; }
  }
  #endregion
}
