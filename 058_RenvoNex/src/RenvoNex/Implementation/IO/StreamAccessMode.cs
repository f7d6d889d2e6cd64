/*
 * Stream access mode; Read is zero and so the default value.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum StreamAccessMode
    {
        Read = 0,
        Write = 1
    }
}
