/*
 * Re-encodes the bytes of a charstring section through an OperatorEncoder in Charstring mode and
 * keeps the result. GetSecond resets state, and EvaluateStack then creates the output buffer from
 * the tracked position. SetFirst encodes each consumed byte into that buffer, and NotifyOwner
 * copies it out without its first Action.Offset bytes. The IPositionTracker members route the
 * interface's position and depth through the first and stackDepth fields.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class CharStringLoader : TokenParserNode, IPositionTracker
{
    private byte[] decodedBytes;
    private ByteBuffer3 buffer;
    private OperatorEncoder encoder;
    private int first;
    private int stackDepth;

    public CharStringLoader(BinaryPayload payload, TokenParserNode parent) : base(payload, parent)
    {
        int key = 2;
        base.SetOption(true);
        endTokens = new byte[][]{Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key))};
        startTokens = new byte[][]{Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key))};
    }

    public byte[] DecodedBytes
    {
        get
        {
            return decodedBytes;
        }
    }

    public int StackDepth
    {
        get
        {
            return stackDepth;
        }
    }

    /// <summary>
    /// Explicit interface member. The interface's GetSecond reads the depth, and it is separate
    /// from the public GetSecond override below, which resets the parse.
    /// </summary>
    int IPositionTracker.GetSecond()
    {
        return this.StackDepth;
    }

    public void SetSecond(int value)
    {
        stackDepth = value;
    }

    public int GetFirst()
    {
        return first;
    }

    public int Position
    {
        set
        {
            first = value;
        }
    }

    void IPositionTracker.SetFirst(int value)
    {
        this.Position = value;
    }

    public override void GetSecond()
    {
        decodedBytes = null;
        buffer = null;
        encoder = new OperatorEncoder(OperatorEncoder.Mode.Charstring);
        base.GetSecond();
    }

    /// <summary>
    /// Needs buffer, which is null after GetSecond until EvaluateStack runs, so calling this
    /// earlier throws NullReferenceException.
    /// </summary>
    protected override void SetFirst(int index)
    {
        byte code = encoder.Encode(content[index]);
        buffer.Write(code);
        base.SetFirst(index);
    }

    protected override void EvaluateStack()
    {
        base.EvaluateStack();
        buffer = new ByteBuffer3(((IPositionTracker)this).GetFirst());
    }

    /// <summary>
    /// Skips the first Action.Offset bytes, so buffer.Count must be at least that large. With Count
    /// 10 and Offset 4, bytes 4 to 9 become a 6-byte array.
    /// </summary>
    protected override void NotifyOwner()
    {
        decodedBytes = new byte[buffer.Count - Action.Offset];
        Array.Copy(buffer.Buffer, Action.Offset, decodedBytes, 0, buffer.Count - Action.Offset);
        base.NotifyOwner();
    }
}
