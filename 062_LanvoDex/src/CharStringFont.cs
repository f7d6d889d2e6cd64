/*
 * Decrypts a charstring section byte by byte while the base TokenSectionReader scans it, collects
 * the plain bytes in a buffer and exposes the result through Output. GetSecond resets the state
 * and creates a charstring-mode Type1Cipher. EvaluateStack then allocates the buffer, sized from
 * the tracked position. Each SetFirst call decrypts one content byte into that buffer, and
 * NotifyOwner strips the leading Action().Length() bytes to form the output. Position and size are
 * plain fields that IPositionTracker also reaches through its explicit members.
 */
using System;
using System.Text;

internal class CharStringFont : TokenSectionReader, IPositionTracker
{
    private int position;
    private int size;
    private byte[] output;
    private ByteBuffer3 buffer;
    private Type1Cipher cipher;

    public CharStringFont(BinaryPayload payload, TokenSectionReader parent) : base(payload, parent)
    {
        // Every start and end token is decoded with this one seed and stored as ASCII bytes in the
        // inherited token fields.
        int seed = 7;
        base.Encrypted(true);
        this.endTokens = new byte[4][]
        {
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed))
        };
        this.startTokens = new byte[10][]
        {
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", seed))
        };
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Output()
    {
        return this.output;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Size()
    {
        return this.size;
    }

    int IPositionTracker.GetSecond()
    {
        return this.Size();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecond(int value)
    {
        this.size = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetFirst()
    {
        return this.position;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Position(int value)
    {
        this.position = value;
    }

    void IPositionTracker.SetFirst(int value)
    {
        this.Position(value);
    }

    public override void GetSecond()
    {
        this.output = null;
        this.buffer = null;
        // A new cipher is made on every reset. Output and buffer are cleared, so Output returns
        // null until NotifyOwner runs again.
        this.cipher = new Type1Cipher(Type1Cipher.Mode.Charstring);
        base.GetSecond();
    }

    protected override void SetFirst(int index)
    {
        // This needs EvaluateStack to have created the buffer first; before that, buffer is null
        // and Write throws a NullReferenceException.
        byte decrypted = this.cipher.Decrypt(this.content[index]);
        this.buffer.Write(decrypted);
        base.SetFirst(index);
    }

    protected override void EvaluateStack()
    {
        base.EvaluateStack();
        // The buffer's initial size comes from the tracked position, read through
        // IPositionTracker.GetFirst.
        this.buffer = new ByteBuffer3(((IPositionTracker)this).GetFirst());
    }

    protected override void NotifyOwner()
    {
        // Drops the first Action().Length() decrypted bytes: with 20 buffered bytes and a length
        // of 4, output gets the 16 bytes that start at index 4. If the length exceeds Count, the
        // array size is negative and the allocation throws.
        this.output = new byte[this.buffer.Count() - this.Action().Length()];
        Array.Copy(this.buffer.Buffer(), this.Action().Length(), this.output, 0, this.buffer.Count() - this.Action().Length());
        base.NotifyOwner();
    }
}
