// Written from its callers: the public conditional formats of a range, made by the application
// object (XlsRange.Values ConditionalFormats calls Create((ICombinedRange)range); ExcelObjectFactory overrides
// CreateConditionalFormatsImpl).
using MellaRio.Core;

internal partial class AppHost
{
    public MellaRio.ConditionalFormats Create(ICombinedRange range)
    {
        return CreateConditionalFormatsImpl(range);
    }

    public virtual MellaRio.ConditionalFormats CreateConditionalFormatsImpl(ICombinedRange owner)
    {
        return new MellaRio.ConditionalFormats(this, owner);
    }
}
