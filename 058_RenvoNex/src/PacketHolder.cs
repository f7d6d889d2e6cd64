/*
 * Bundles a byte buffer with an IMeasuredValue channel and an OffsetTable header, each exposed
 * through get/set pairs that do no checks.
 */
using System.Runtime.ExceptionServices;

internal class PacketHolder
{
    private byte[] buffer;
    private IMeasuredValue channel;
    private OffsetTable header;
    public byte[] GetBuffer() { return buffer; }
    /// <summary>
    /// Keeps the caller's array reference, so later writes to that array show through GetBuffer.
    /// </summary>
    public void SetBuffer(byte[] A_0) { buffer = A_0; }
    internal IMeasuredValue GetChannel() { return channel; }
    internal void SetChannel(IMeasuredValue A_0) { channel = A_0; }
    internal OffsetTable GetHeader() { return header; }
    internal void SetHeader(OffsetTable A_0) { header = A_0; }
}
