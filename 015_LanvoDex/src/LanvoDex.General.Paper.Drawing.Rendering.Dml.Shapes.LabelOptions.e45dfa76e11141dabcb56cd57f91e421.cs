/// <summary>
/// An Element3 built from a Fill2 that holds a Visible flag, false by default, and a Threshold
/// value, 0 by default.
/// </summary>
internal class LabelOptions : Element3
{
   private bool visible = false;
   private double threshold = 0;
   public LabelOptions( Fill2 pa ) : base(pa)
   {
   }
   public bool Visible
   {
      get { return visible; }
      set { visible = value; }
   }
   public double Threshold
   {
      get { return threshold; }
      set { threshold = value; }
   }
}
