/*
 * Runs an interpreter over a SegmentedByteArray: Run asks the subclass for a reader through
 * ApplyState, then calls ExecuteObject once per item the reader advances to, and wraps any failure
 * in sprᬻ. Each instance builds its own operand stack and resource holders, keeps the host it was
 * given, and exposes them through public accessors and through the sprẋ interface. RegisterOnce
 * logs a name once per subclass and name, tracked in a static table shared by all instances.
 */
using System;
using System.Collections;
using System.Threading;
internal abstract class CacheBase : sprẋ
{
    public delegate void Callback();
    protected EmptyContext resourceMap;
    protected sprệ fontSet;
    protected ResourceHolder graphicsState;
    protected sprẺ operandStack;
    protected Placeholder dictionaryStore;
    protected sprᯯ host;
    protected sprẔ logger;
    /// <summary>
    /// No constructor sets this, so it stays null until Session is called; subclasses that forward
    /// to Clip() need Session called before Run.
    /// </summary>
    private ForwardingNode node;
    /// <summary>
    /// Static, so a key added by one instance stops the log message for later instances of the same
    /// type too.
    /// </summary>
    private static Hashtable registeredKeys;
    private object syncRoot = new object();

    /// <summary>
    /// Called once per Run, before any ExecuteObject call; the reader returned here is the one
    /// ExecuteObject later receives.
    /// </summary>
    protected abstract CharStringReader ApplyState(SegmentedByteArray data);

    protected abstract void ExecuteObject(CharStringReader reader);

    public CacheBase() : this(new sprᯯ())
    {
    }

    public CacheBase(sprᯯ hostObject)
    {
        operandStack = new sprẺ();
        resourceMap = new EmptyContext();
        fontSet = new sprệ();
        graphicsState = new ResourceHolder();
        dictionaryStore = new Placeholder();
        host = hostObject;
        logger = ComponentFactory.ᜀ().ᜂ().ᜀ();
    }

    public EmptyContext Mode()
    {
        return resourceMap;
    }

    /// <summary>
    /// The sprẋ members are implemented explicitly, and each forwards to a public accessor whose
    /// name differs from the interface member, so match them by return type: sprẋ.GetStream, for
    /// instance, yields resourceMap through Mode.
    /// </summary>
    EmptyContext sprẋ.GetStream()
    {
        return Mode();
    }

    public sprệ GetStream()
    {
        return fontSet;
    }

    sprệ sprẋ.GetItemList()
    {
        return GetStream();
    }

    public ResourceHolder Graphics()
    {
        return graphicsState;
    }

    ResourceHolder sprẋ.IsOpen()
    {
        return Graphics();
    }

    public sprẺ GetItemList()
    {
        return operandStack;
    }

    sprẺ sprẋ.Transform()
    {
        return GetItemList();
    }

    public Placeholder Transform()
    {
        return dictionaryStore;
    }

    Placeholder sprẋ.Clip()
    {
        return Transform();
    }

    public sprẔ IsOpen()
    {
        return logger;
    }

    sprẔ sprẋ.Layer()
    {
        return IsOpen();
    }

    public sprᯯ Layer()
    {
        return host;
    }

    sprᯯ sprẋ.Mode()
    {
        return Layer();
    }

    public ForwardingNode Clip()
    {
        return node;
    }

    public void Session(ForwardingNode value)
    {
        node = value;
    }

    /// <summary>
    /// MoveNext is called before each ExecuteObject, so an empty input makes no ExecuteObject
    /// calls.
    /// </summary>
    public void Run(SegmentedByteArray data)
    {
        try
        {
            CharStringReader reader = ApplyState(data);
            while (reader.MoveNext())
            {
                ExecuteObject(reader);
            }
        }
        catch (Exception x)
        {
            // Failures from creating, advancing or executing are rethrown as sprᬻ, with the
            // original kept as the inner exception.
            throw new sprᬻ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), x);
        }
    }

    void sprẋ.ApplyState(SegmentedByteArray data)
    {
        Run(data);
    }

    protected void RegisterOnce(string name)
    {
        // The type's full name comes first, so the same name used by two subclasses forms two
        // keys; for example, "x" from PostScriptEvaluator gives "PostScriptEvaluatorx".
        string key = GetType().FullName + name;
        // The unlocked check skips the lock for keys already present, and it is repeated under the
        // lock so that callers sharing this syncRoot add and log a new key only once.
        if (!registeredKeys.ContainsKey(key))
        {
            bool lockTaken = false;
            object obj = default;
            try
            {
                // The ref flag records whether the lock was taken, so the finally block calls Exit
                // only in that case.
                Monitor.Enter(obj = syncRoot, ref lockTaken);
                if (!registeredKeys.ContainsKey(key))
                {
                    registeredKeys.Add(key, name);
                    logger.ᜀ(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), name));
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj);
                }
            }
        }
    }

    static CacheBase()
    {
        registeredKeys = new Hashtable();
    }
}
