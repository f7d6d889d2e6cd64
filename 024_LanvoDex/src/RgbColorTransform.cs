internal partial class RgbColorTransform : ColorTransformBase {
  public ChannelValue Red {
    get {
      return red;
    }
    set {
      red = value;
    }
  }

  public ChannelValue Green {
    get {
      return green;
    }
    set {
      green = value;
    }
  }

  public ChannelValue Blue {
    get {
      return blue;
    }
    set {
      blue = value;
    }
  }

  /// <summary>
  /// Each channel is scaled by 255 and rounded, so 0.5 gives 127.5 before rounding. Only three
  /// values are passed, with no alpha.
  /// </summary>
  protected override GraphicsState ComputeColor(ColorContext context) {
    int redValue = AngleMath.Round(Red.Value() * 255);
    int greenValue = AngleMath.Round(Green.Value() * 255);
    int blueValue = AngleMath.Round(Blue.Value() * 255);
    return new GraphicsState(redValue, greenValue, blueValue);
  }
  public override BrushState Clone() {
    RgbColorTransform copy = new RgbColorTransform();
    copy.Red = Red;
    copy.Green = Green;
    copy.Blue = Blue;
    // Base-class state is copied after the three channels are assigned.
    CopyBaseTo(copy);
    return copy;
  }
  /// <summary>
  /// Starting every channel at ChannelValue(0) means ComputeColor never reads a null channel.
  /// </summary>
  public RgbColorTransform() {
    blue = new ChannelValue(0);
    green = new ChannelValue(0);
    red = new ChannelValue(0);
  }
}
