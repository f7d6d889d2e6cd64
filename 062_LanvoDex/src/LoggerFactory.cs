// The library's log entry as the 015 code calls it (held by no folder; written from its callers, writing through System.Diagnostics.Trace).
// ObjectLoaderBase asks LoggerFactory.kip().kiq() for the sink factory (IColorSupplier: DefaultFactory, which makes the
// 015 Logger), and that Logger asks LoggerFactory.GetInstance().GetRepository().GetLogger() for the log it writes to
// (IFlagSource: IsActive()/IsEnabled(), Write/Append of a message).
using System.Diagnostics;

internal class LoggerFactory
{
    private static readonly LoggerFactory instance = new LoggerFactory();

    private readonly IColorSupplier sinkFactory = new DefaultFactory();

    private readonly IFlagSource log = new TraceFlagSource();

    internal static LoggerFactory kip()
    {
        return instance;
    }

    internal IColorSupplier kiq()
    {
        return sinkFactory;
    }

    internal static LoggerFactory GetInstance()
    {
        return instance;
    }

    internal LoggerFactory GetRepository()
    {
        return this;
    }

    internal IFlagSource GetLogger()
    {
        return log;
    }

    private class TraceFlagSource : IFlagSource
    {
        public bool IsActive()
        {
            return Trace.Listeners.Count > 0;
        }

        public bool IsEnabled()
        {
            return Trace.Listeners.Count > 0;
        }

        public void Write(string message)
        {
            Trace.WriteLine(message);
        }

        public void Append(string message)
        {
            Trace.WriteLine(message);
        }
    }
}

internal interface IFlagSource
{
    bool IsActive();

    bool IsEnabled();

    void Write(string message);

    void Append(string message);
}
