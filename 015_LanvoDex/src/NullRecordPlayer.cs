/// <summary>
/// Adds nothing to EffectContainer beyond a public parameterless constructor.
/// </summary>
internal class NullRecordPlayer : EffectContainer
{
    public NullRecordPlayer()
    {
    }
}
