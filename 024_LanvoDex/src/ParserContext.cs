/// <summary>
/// Gives parser code one place to reach the state objects a PdfSecurityHost holds. It also owns a
/// ParserAdapter built around this context and a running id counter.
/// </summary>
internal class ParserContext {
    private int lastId;
    private PdfSecurityHost host;
    private ParserAdapter adapter;

    public ParserContext(PdfSecurityHost host) {
        this.host = host;
        adapter = new ParserAdapter(this);
    }

    /// <summary>
    /// Pre-increments, so the first call returns 1 and each later call returns one more.
    /// </summary>
    internal int NextId() {
        return lastId = lastId + 1;
    }

    /// <summary>
    /// This property and the ones below ask the host on every read instead of caching the result.
    /// </summary>
    internal ObjectStore PrimaryReader {
        get {
            return host.afxm();
        }
    }

    internal WriterHandle SecondaryReader {
        get {
            return host.afxo();
        }
    }

    internal CursorState Cursor {
        get {
            return host.afxq();
        }
    }

    internal ScannerState Scanner {
        get {
            return host.afxp();
        }
    }

    internal TokenizerState Tokenizer {
        get {
            return host.afxh();
        }
    }

    internal BufferState Buffer {
        get {
            return host.afxr();
        }
    }

    internal ParserAdapter Adapter {
        get {
            return adapter;
        }
    }

    internal StandardSecurityHandler Settings {
        get {
            return host.afxw();
        }
    }
}
