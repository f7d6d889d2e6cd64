/// <summary>
/// Holds the settings for a conversion: the output format, which only SetFormat or a subclass can
/// change, plus flags for compression, encryption, printing, scaling, auto-fit, read-only and
/// enabled state, and the document title, subject and password. Every flag starts false except
/// isEnabled, which starts true. CopyFrom takes only read-only, password, compression, enabled,
/// subject and title from another instance.
/// </summary>
internal class ConverterOptionsBase
{
    /// <summary>
    /// Protected so subclasses can set a default in their constructors, as DefaultConverterOptions
    /// does with Xlsx.
    /// </summary>
    protected TokenKind4 format;

    private bool isCompressed = false;

    private string password = null;

    private bool isEncrypted = false;

    private bool isPrintable = false;

    private bool isScaled = false;

    private bool isAutoFit = false;

    internal string title = null;

    internal string subject = null;

    internal bool isReadOnly = false;

    internal bool isEnabled = true;

    public TokenKind4 Format
    {
        get
        {
            return format;
        }
    }

    internal void SetFormat(TokenKind4 value)
    {
        format = value;
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    public bool IsCompressed
    {
        get
        {
            return isCompressed;
        }
        set
        {
            isCompressed = value;
        }
    }

    public string Password
    {
        get
        {
            return password;
        }
        set
        {
            // Null and empty are folded together, so Password reads null after either, and a
            // non-null value always has at least one character.
            if (value == null || value == "")
            {
                password = null;
            }
            else
            {
                password = value;
            }
        }
    }

    public bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
        set
        {
            isEncrypted = value;
        }
    }

    public bool IsPrintable
    {
        get
        {
            return isPrintable;
        }
        set
        {
            isPrintable = value;
        }
    }

    public bool IsScaled
    {
        get
        {
            return isScaled;
        }
        set
        {
            isScaled = value;
        }
    }

    public bool IsAutoFit
    {
        get
        {
            return isAutoFit;
        }
        set
        {
            isAutoFit = value;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Subject
    {
        get
        {
            return subject;
        }
        set
        {
            subject = value;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return isReadOnly;
        }
        set
        {
            isReadOnly = value;
        }
    }

    internal ConverterOptionsBase()
    {
    }

    /// <summary>
    /// A null source leaves every field unchanged; format, encryption, printable, scaled and
    /// auto-fit are not copied, so they keep this instance's values.
    /// </summary>
    internal void CopyFrom(ConverterOptionsBase options)
    {
        if (options != null)
        {
            isReadOnly = options.isReadOnly;
            password = options.password;
            isCompressed = options.isCompressed;
            isEnabled = options.isEnabled;
            subject = options.subject;
            title = options.title;
        }
    }
}
