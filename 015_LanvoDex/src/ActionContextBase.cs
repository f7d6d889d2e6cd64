/*
 * Sets up a shared toolkit for action contexts and runs requests through a load, check and apply
 * sequence. Each instance builds its own buffer, log, clock, formatter and reader, and takes its
 * logger from the service locator. Every getter, public or explicit IContext, returns those same
 * field references. Register keeps one static table and lock for all subclasses, so each type logs
 * a given name only once.
 */
using System;
using LanvoDex.Actions;

internal abstract class ActionContextBase : IContext
{
    public delegate void Callback();

    protected ContextBuffer Buffer;
    protected LogWriter Log;
    protected ClockSource Clock;
    protected StringFormatter Formatter;
    protected InputReader Reader;
    protected HostOptions Host;
    protected ILogger Writer;
    private ActionBase context;

    public ActionContextBase() : this(new HostOptions())
    { }

    public ActionContextBase(HostOptions options)
    {
        Formatter = new StringFormatter();
        Buffer = new ContextBuffer();
        Log = new LogWriter();
        Clock = new ClockSource();

        Reader = new InputReader();
        Host = options;
        Writer = ServiceLocator.Instance().Settings().GetLogger();
    }

    public ContextBuffer GetBuffer()
    {
        return Buffer;
    }

    /// <summary>
    /// The explicit IContext members forward to the public getters, which are not virtual, so
    /// interface callers get the same fields.
    /// </summary>
    ContextBuffer IContext.GetBuffer()
    {
        return this.GetBuffer();
    }

    public LogWriter GetLog()
    {
        return Log;
    }

    LogWriter IContext.GetLog()
    {
        return this.GetLog();
    }


    public ClockSource GetClock()
    {
        return Clock;
    }

    ClockSource IContext.GetClock()
    {
        return this.GetClock();
    }

    public StringFormatter GetFormatter()
    {
        return Formatter;
    }

    StringFormatter IContext.GetFormatter()
    {
        return this.GetFormatter();
    }

    public InputReader GetReader()
    {
        return Reader;
    }

    InputReader IContext.GetReader()
    {
        return this.GetReader();
    }



    public ILogger GetWriter()
    {
        return Writer;
    }

    ILogger IContext.GetWriter()
    {
        return this.GetWriter();
    }


    public HostOptions GetHost()
    {
        return Host;
    }

    HostOptions IContext.GetHost()
    {
        return this.GetHost();
    }

    public ActionBase GetContext()
    {
        return context;
    }

    public void SetContext(ActionBase value)
    {
        context = value;
    }

    public void Execute(ActionRequest request)
    {
        try
        {
            // Load and Apply are the subclass hooks; an exception from Load, CanRun or Apply is
            // rethrown below as an ActionException with the original as inner exception.
            ActionProcessor spr = this.Load(request);
            if (spr.CanRun())
            {
                this.Apply(spr);
            }
        }
        catch (Exception ExceptionErrorOccurred)
        {
            throw new ActionException(PdfNamedAction.b("ErrorOccured", 14), ExceptionErrorOccurred);
        }
    }

    void IContext.Execute(ActionRequest request)
    {
        this.Execute(request);
    }

    protected abstract ActionProcessor Load(ActionRequest request);

    protected abstract void Apply(ActionProcessor processor);

    protected void Register(string name)
    {
        // The key joins the runtime type's full name with the name, so each subclass keeps its own
        // record of the same name.
        string text = this.GetType().FullName + name;
        // The unlocked check avoids taking the lock once a key exists; the second check inside the
        // lock stops two threads that both passed it from adding the same key, which Hashtable.Add
        // would reject with an exception.
        if (!registered.ContainsKey(text))
        {
            object obj = syncRoot;
            bool tookLock = false;
            try
            {
                System.Threading.Monitor.Enter(obj, ref tookLock);
                if (!registered.ContainsKey(text))
                {
                    registered.Add(text, name);
                    Writer.Write(string.Format(PdfNamedAction.b("Parsing{0}", 3), name));
                }
            }
            finally
            {
                if (tookLock)
                    System.Threading.Monitor.Exit(obj);
            }
        }
    }

    private static readonly object syncRoot = new object();
    private static System.Collections.Hashtable registered;

    /// <summary>
    /// The table is created once, before the class is first used, and is shared by every subclass.
    /// </summary>
    static ActionContextBase()
    {
        registered = new System.Collections.Hashtable();
    }
}
