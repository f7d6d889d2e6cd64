/// <summary>
/// Shifts the third color component by a scaled base value, leaving the other three unchanged.
/// </summary>
internal class ChannelBoostFilter : EffectBase
{
   
   public override Color2 __n4e07408562bedb8b60ce05c1(Color2 clr)
   {
      // Unchecked, so an overflowing sum wraps instead of throwing.
      return new Color2(clr.zyb(), clr.zyc(), unchecked(clr.zyd() + ColorMath.aieo(255.0 * base.ije().ahma())), clr.zye());
   }

   protected override EffectBase __n4e07408562bedb8b60ce05c1()
   {
      return new ChannelBoostFilter();
   }
}
