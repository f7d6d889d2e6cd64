/// <summary>
/// Bearing rebuilds a ColorValue after adding Center.ancb() divided by 360 to the aidc value of a
/// ChannelScaler built from the input; Clone copies Center.
/// </summary>
class Bearing : TransformBase, ICopyable {

  private Circle center;

  public Circle Center {
    get {
      return center;
    }
    set {
      center = value;
    }
  }

  public override ColorValue RotatePoint(ColorValue A_0) {
    ChannelScaler A_4 = new ChannelScaler(A_0);
    // The added offset is ancb() over 360, so 90 adds 0.25.
    A_4.aidc(A_4.aidc() + Center.ancb() / 360.0);
    return new ColorValue(A_0.zwl(), A_4.aide());
  }

  public override ICopyable Clone() {
    Bearing A_0 = new Bearing();
    A_0.Center = Center;
    return A_0;
  }

  public Bearing() {
    center = new Circle();
  }
}
