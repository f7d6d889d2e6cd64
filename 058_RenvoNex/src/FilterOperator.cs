/*
 * Five consecutive values, 0 to 4; rae is zero and so the default.
 */
using Spire.License;

internal enum FilterOperator
{
    rae = 0,
    raf = 1,
    rag = 2,
    rah = 3,
    rai = 4,
}
