/*
 * A single member, jbv, which is zero and so also the default.
 */
using Spire.License;

internal enum PolicyKind
{
    jbv = 0,
}
