/// <summary>
/// Passes geometry callbacks on to the wrapped target, casting each coordinate to float. The sprᢖ
/// overload and the parameterless ᜀ both first call the target's __n31947bfb9e0da96472aaac41.
/// </summary>
internal class PathCommandAdapter : gs {
  private spr᷹ target;
  public PathCommandAdapter(spr᷹ target) {
    this.target = target;
  }
  public void ᜀ(sprᢖ point) {
    target.__n31947bfb9e0da96472aaac41();
    target.ᜁ((float)point.ᜃ(), (float)point.ᜂ());
  }
  public void ᜀ(sprᩂ point) {
    target.ᜂ((float)point.ᜃ(), (float)point.ᜂ());
  }
  public void ᜀ(hj curve) {
    target.ᜁ((float)curve.ᜈ(), (float)curve.ᜇ(), (float)curve.ᜅ(), (float)curve.ᜄ(), (float)curve.ᜆ(), (float)curve.ᜂ());
  }
  public void ᜀ() {
    target.__n31947bfb9e0da96472aaac41();
  }
}
