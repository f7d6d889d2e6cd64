internal partial class ViewSource : ViewBase
{
  public Handle2 GetSource()
  {
    return this.anwb;
  }

  public void SetSource(Handle2 value)
  {
    this.anwb = value;
  }

  public override View CreateView()
  {
    // Each call wraps aezm() of the current anwb in a new ViewWrapper.
    return new ViewWrapper(this.anwb.aezm());
  }

  public ViewSource()
  {
    // Default anwb comes from Handle2.aezm(1.0) until SetSource replaces it.
    this.anwb = Handle2.aezm(1.0);
  }
}
