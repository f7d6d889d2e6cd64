/*
 * A solid-type brush that holds one ArgbColor, set through the write-only Color property and read
 * back through CreateDefault.
 */
using LanvoDex.General.Paper.Drawing;
using System;

/// <summary>
/// 单色画刷。
/// </summary>
internal partial class SolidBrush2 : PsBrush
{
  private ArgbColor _color;

  public SolidBrush2(ArgbColor color)
    : base(PsBrushType.Solid)
  {
    // Going through the setter applies its null check to the constructor argument as well.
    Color = color;
  }

  #region 属性...
  /// <summary>
  /// 画刷颜色。
  /// </summary>
  public ArgbColor CreateDefault
  {
    get { return _color; }
  }
  /// <summary>
  /// 设置画刷颜色。
  /// </summary>
  /// <exception cref="T:System.ArgumentNullException">值为空。</exception>
  public ArgbColor Color
  {
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("Brush");
      }
      _color = value;
    }
  }
  /// <summary>
  /// 颜色是否为空。
  /// </summary>
  public override bool IsComplex()
  {
    // Reports the stored colour's IsEmpty value.
    return _color.IsEmpty;
  }
  #endregion
}
