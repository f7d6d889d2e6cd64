/// <summary>
/// Calls Log.aoan repeatedly, with Limits.mwq() evaluated again before every pass of the loop.
/// </summary>
internal class RepeatOperation : ImageSource {
    public RepeatOperation(ExecutionContext context): base( context) {
    }

    public override void __n5feceb66ffc86f38d952786c() {
        int i;
        for (i = 0; i < Limits.mwq(); i++) {
            Log.aoan();
        }
    }
}
