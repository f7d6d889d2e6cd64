/*
 * Keeps the picture options of a chart element: visibility, lock, smoothing, format and a positive
 * scale, read and written through paired getters and setters.
 */
using System.Windows.Media;

internal class ChartPictureOptions
{
  /// <summary>
  /// Stays 0 until a positive value is given through SetPictureScale.
  /// </summary>
  private double pictureScale;
  private bool isVisible;
  private bool isLocked;
  private bool isSmoothed;
  private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat pictureFormat;

  internal bool GetIsVisible()
  {
    return this.isVisible;
  }

  internal void SetIsVisible(bool value)
  {
    this.isVisible = value;
  }

  internal bool GetIsLocked()
  {
    return this.isLocked;
  }

  internal void SetIsLocked(bool value)
  {
    this.isLocked = value;
  }

  internal bool GetIsSmoothed()
  {
    return this.isSmoothed;
  }

  internal void SetIsSmoothed(bool value)
  {
    this.isSmoothed = value;
  }

  internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat GetPictureFormat()
  {
    return this.pictureFormat;
  }

  internal void SetPictureFormat(
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat value)
  {
    this.pictureFormat = value;
  }

  internal double GetPictureScale()
  {
    return this.pictureScale;
  }

  /// <summary>
  /// Zero, negative and NaN values are ignored and keep the previous scale, because NaN fails the
  /// greater-than check. For example, -2 leaves it unchanged.
  /// </summary>
  internal void SetPictureScale(double value)
  {
    if (value > 0.0)
      this.pictureScale = value;
  }
}
