/// <summary>
/// Calls NativeBridge.alys once per count from ResourceProvider.mrz, and the loop test calls mrz
/// again before every iteration.
/// </summary>
internal class LoopOperation : DecoderBase
{
 public LoopOperation(ExecutionContext context) : base(context)
 { }

 public override void __n5feceb66ffc86f38d952786c()
 {
  int n;

  for (n = 0; n < ResourceProvider.mrz(); n++)
   NativeBridge.alys();
 }
}
