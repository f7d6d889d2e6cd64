// The rethrow switch of the style resolver under the name of its twin 015 ResourceStyleResolver
// (joined: RenamedTypes.C.cs), which 015 RuleListReader calls.
using System;

partial class StyleResolver
{
    internal static void RethrowIfEnabled(Exception exception)
    {
        ReportError(exception);
    }
}
