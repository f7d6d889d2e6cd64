using System;

internal class BasicSpanFactory : SpanFactory
{
    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public override Span CreateSpan()
    {
        // Each call builds a fresh instance, so no two callers share one.
        return new BasicSpanFactory();
    }
}
