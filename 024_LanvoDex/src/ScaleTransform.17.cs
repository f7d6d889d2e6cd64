/// <summary>
/// Apply builds a new sprḓ whose second argument is NumericHelper.ᜂ of A_0.ᜃ() times ᜂ().ᜀ(); A_0's
/// other three values pass through unchanged.
/// </summary>
class ScaleTransform : sprḎ
{
   public override sprḓ Apply( sprḓ A_0 )
   {
      return new sprḓ( A_0.ᜁ(), NumericHelper.ᜂ( A_0.ᜃ() * ᜂ().ᜀ() ), A_0.ᜆ(), A_0.ᜄ() );
   }

   /// <summary>
   /// Returns a fresh instance; no state is copied from this one.
   /// </summary>
   protected override sprḎ Clone()
   {
      return new ScaleTransform();
   }
}
