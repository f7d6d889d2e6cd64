/*
 * Pairs a name with a string value and an integer order.
 */
using Spire.Layouting.Intefaces;

internal struct NameValueEntry
{
    public string Name;
    public string Value;
    public int Order;
}
