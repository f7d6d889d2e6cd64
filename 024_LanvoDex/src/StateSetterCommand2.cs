/// <summary>
/// Applies qdh() to target.sxa() through wcf; a clone copies its settings onto a new instance with
/// qdf.
/// </summary>
internal class StateSetterCommand2 : spr4894 {
  public override void __n4e07408562bedb8b60ce05c1(spr4679 target) => target.sxa().wcf(this.qdh());

  public override spr4894 __n4e07408562bedb8b60ce05c1()
  {
    StateSetterCommand2 copy = new StateSetterCommand2();
    this.qdf(copy);
    return copy;
  }
}
