/*
 * Reports problems with a ChunkBuffer's document: Notify logs a message from BuildMessage as a
 * warning and returns, while Fail logs it as an error, closes the buffer's stream and then throws
 * it as an exception.
 */
using System;
internal class ReportHandler : HandlerBase
{
    private ChunkBuffer buffer;
    public ReportHandler(ChunkBuffer A_0)
    {
        buffer = A_0;
    }
    public override void Fail()
    {
        string a;
        int c = 17;
        a = BuildMessage();
        ByteArrayUtil.LogError(buffer.GetDocument(), buffer.GetDocument().Context, LanvoDex.Actions.PdfNamedAction.DecryptString("", c), LanvoDex.Actions.PdfNamedAction.DecryptString("", c), new object[]
        {
         a
        });
        // The stream is closed before the throw because no code after the throw in this method
        // runs.
        buffer.Stream.Close();
        throw new Exception(a);
    }
    public override void Notify()
    {
        string a;
        int c = 8;
        a = BuildMessage();
        ByteArrayUtil.LogWarning(buffer.GetDocument(), buffer.GetDocument().Context, LanvoDex.Actions.PdfNamedAction.DecryptString("", c), LanvoDex.Actions.PdfNamedAction.DecryptString("", c), new object[]
        {
         a
        });
        return;
    }
}
