/*
 * Three consecutive values, 0 to 2; vnw is zero and so the default.
 */
using Spire.License;

internal enum ReplyMode
{
    vnw = 0,
    vnx = 1,
    vny = 2,
}
