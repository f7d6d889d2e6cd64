internal partial class TextReaderBuilder : StreamCopier
{
    /// <summary>
    /// Chains a BufferedReader over the token reader, wraps it in a Tokenizer and pairs the result
    /// with the walker. Sets leaveOpen to true as a side effect on every call, whatever
    /// WithLeaveOpen set.
    /// </summary>
    private ParseResult CreateReader(TokenReaderBase A_0, TreeWalker A_1)
    {
        this.leaveOpen = true;
        StreamChannel channel = null;
        // A channel is built when either the user name or the password is set, so one credential
        // alone is enough. With neither set the Tokenizer gets a null channel.
        if (nam != null || nao != null)
        {
            channel = new StreamChannel(nam, nao, nan, false, null);
        }
        BufferedReader bufferedReader;

        // nak is the LeaveOpen setting, nav the read-ahead size (512 by default) and nat the char
        // buffer size (64 by default).
        bufferedReader = new BufferedReader(A_0, nak, false, nav, nat);
        return new TokenStreamReader(new Tokenizer(bufferedReader, channel, false, nar), A_1, false);
    }

    internal override ParseResult BeginTransform(System.IO.Stream A_0, BlockStream A_1)
    {
        // Reads from the plain stream A_0 and passes A_1 to the reader as its block stream. The
        // walker then treats A_1 as its stream.
        TokenReaderBase reader = new StreamTextReader(A_0, false, nap, naj, nau, nas, this.BufferSize(), this, A_1);
        TreeWalker walker = new StreamSource(A_1, false, true, this, null, nal, naq);

        return this.CreateReader(reader, walker);
    }

    internal override ParseResult BeginTransformSource(BlockStream A_0, System.IO.Stream A_1)
    {
        // Mirror of CreateFromStream: the reader takes the block stream A_0 with the flag set to
        // true, and the walker writes to A_1.
        TokenReaderBase reader = new StreamTextReader(A_0, true, nap, naj, nau, nas, this.BufferSize(), this, null);
        TreeWalker walker = new StreamSource(A_1, true, true, this, A_0, nal, naq);

        return this.CreateReader(reader, walker);
    }

    internal TextReaderBuilder WithDetectEncoding(bool A_0)
    {
        this.DetectEncoding(A_0);

        return this;
    }

    internal TextReaderBuilder WithLeaveOpen(bool A_0)
    {
        this.LeaveOpen(A_0);

        return this;
    }

    internal TextReaderBuilder WithPassword(string A_0)
    {
        this.Password(A_0);

        return this;
    }

    internal TextReaderBuilder WithUserName(string A_0)
    {
        this.UserName(A_0);

        return this;
    }

    internal TextReaderBuilder WithCulture(ToggleMode A_0)
    {
        this.Culture(A_0);

        return this;
    }

    internal TextReaderBuilder WithErrorHandler(ValidateHandler A_0)
    {
        this.nal = A_0;

        return this;
    }

    internal TextReaderBuilder WithEncoding(System.Text.Encoding A_0)
    {
        this.Encoding(A_0);

        return this;
    }

    internal TextReaderBuilder WithChunkSize(int A_0)
    {
        this.SetBufferSize(A_0);

        return this;
    }

    internal override void OnProgress(ExportFormat A_0, object A_1)
    {
        // Only the Encoding setting is stored here, with a cast that throws InvalidCastException
        // if A_1 is not an Encoding. Every setting, this one included, is still passed on to
        // OnProgress.
        if (A_0 == ExportFormat.Encoding)
        {
            this.nap = (System.Text.Encoding)A_1;
        }
        base.OnProgress(A_0, A_1);
    }

    internal TextReaderBuilder WithSourceStream(System.IO.Stream A_0)
    {
        this.naq = A_0;

        return this;
    }

    internal TextReaderBuilder WithReadBufferSize(int A_0)
    {
        this.nar = A_0;

        return this;
    }

    internal TextReaderBuilder WithWriteBufferSize(int A_0)
    {
        this.nas = A_0;

        return this;
    }

    internal TextReaderBuilder WithCharBufferSize(int A_0)
    {
        this.nat = A_0;

        return this;
    }

    internal TextReaderBuilder WithBlockSize(int A_0)
    {
        this.nau = A_0;

        return this;
    }

    internal TextReaderBuilder WithReadAheadSize(int A_0)
    {
        this.nav = A_0;

        return this;
    }

    internal TextReaderBuilder WithAutoFlush(bool A_0)
    {
        this.naw = A_0;

        return this;
    }

    internal TextReaderBuilder WithTimeout(int A_0)
    {
        this.nax = A_0;

        return this;
    }

    internal TextReaderBuilder WithOutputStream(System.IO.Stream A_0)
    {
        this.nay = A_0;

        return this;
    }

    internal TextReaderBuilder WithBufferedReads(bool A_0)
    {
        this.naz = A_0;

        return this;
    }

    internal TextReaderBuilder WithPoolSize(int A_0)
    {
        this.nba = A_0;

        return this;
    }

    internal TextReaderBuilder WithBaseStream(System.IO.Stream A_0)
    {
        this.nbb = A_0;

        return this;
    }

    internal bool DetectEncoding()
    {
        return this.naj;
    }

    internal void DetectEncoding(bool A_0)
    {
        this.naj = A_0;
    }

    internal bool LeaveOpen()
    {
        return this.nak;
    }

    internal void LeaveOpen(bool A_0)
    {
        this.nak = A_0;
    }

    internal string Password()
    {
        return this.nao;
    }

    internal void Password(string A_0)
    {
        this.nao = A_0;
    }

    internal string UserName()
    {
        return this.nam;
    }

    internal void UserName(string A_0)
    {
        this.nam = A_0;
    }

    internal ToggleMode Culture()
    {
        return this.nan;
    }

    internal void Culture(ToggleMode A_0)
    {
        this.nan = A_0;
    }

    internal System.Text.Encoding Encoding()
    {
        return this.nap;
    }

    internal void Encoding(System.Text.Encoding A_0)
    {
        this.nap = A_0;
    }

    /// <summary>
    /// Defaults: encoding detection on, leave-open on, read, write and block sizes of 4096, char
    /// buffer 64, read-ahead 512, auto-flush and buffered reads on. Credentials, encoding and
    /// streams start as null.
    /// </summary>
    public TextReaderBuilder()
    {
        this.naj = true;
        this.nak = true;
        this.nar = 4096;
        this.nas = 4096;
        this.nat = 64;
        this.nau = 4096;
        this.nav = 512;
        this.naw = true;
        this.naz = true;
    }
}
