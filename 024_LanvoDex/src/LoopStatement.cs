/*
 * Runs LoopBody.akxm repeatedly; DataSources.mmy is called again before every iteration, so the
 * count can change while the loop runs.
 */
using System;
using intPtr = System.IntPtr;
using System.Drawing.Imaging;
internal class LoopStatement:FrameHandle
{
    public LoopStatement(ExecutionContext A_0):base(A_0){}

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i=0;i < DataSources.mmy();i++) 
        {
             LoopBody.akxm();
        }
    }
}
