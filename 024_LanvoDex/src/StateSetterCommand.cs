/// <summary>
/// Applies qdh() to target.sxa() through wcg; a clone copies its settings onto a new instance with
/// qdf.
/// </summary>
internal class StateSetterCommand : spr4894 {
  public override void __n4e07408562bedb8b60ce05c1(spr4679 target) => target.sxa().wcg(this.qdh());

  public override spr4894 __n4e07408562bedb8b60ce05c1()
  {
    StateSetterCommand copy = new StateSetterCommand();
    this.qdf(copy);
    return copy;
  }
}
