/// <summary>
/// Subclass of sprἨ adding no members beyond a parameterless constructor.
/// </summary>
internal class SerializationEntry : sprἨ
{
    public SerializationEntry()
    {
    }
}
