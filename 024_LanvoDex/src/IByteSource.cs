/// <summary>
/// Contract for any object that can hand back its content as bytes.
/// </summary>
internal interface IByteSource
{
    byte[] Bytes();
}
