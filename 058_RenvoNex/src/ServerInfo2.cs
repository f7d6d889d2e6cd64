/// <summary>
/// Groups a host name and port number with a signed 16-bit priority value.
/// </summary>
internal struct ServerInfo2
{
    internal short Priority;

    internal string Host;

    internal ushort Port;

    internal ServerInfo2(short priority, string host, ushort port)
    {
        Priority = priority;
        Host = host;
        Port = port;
    }
}
