/// <summary>
/// Builds a Guid from the output of ByteConverter.ConvertBytes applied to the bytes.
/// </summary>
internal class GuidFactory
{
    internal static System.Guid GuidFromBytes(byte[] bytes)
    {
        return new System.Guid(ByteConverter.ConvertBytes(bytes));
    }
}
