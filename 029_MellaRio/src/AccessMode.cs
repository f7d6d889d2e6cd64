internal enum AccessMode
{
    Read,
    Write,
    ReadWrite
}
