/// <summary>
/// Calls ProgressTracker.alhm repeatedly, re-evaluating LimitProvider.mqr as the bound before every
/// pass; a non-positive limit runs nothing.
/// </summary>
internal class RepeatWhileBelowLimit : DecoderBase
{
   public RepeatWhileBelowLimit(Context context) : base(context)
   { }

   public override void __n5feceb66ffc86f38d952786c()
   {
      for (int i = 0; i < LimitProvider.mqr(); ++i)
      {
         ProgressTracker.alhm();
      }
   }
}
