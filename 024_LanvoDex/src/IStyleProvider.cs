/// <summary>
/// Gives read and write access to an spr315 style, plus a read-only IRequestMapper source and
/// spr6677 settings.
/// </summary>
internal interface IStyleProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    spr315 Style();
    [System.Runtime.CompilerServices.SpecialName]
    void Style(spr315 value);
    [System.Runtime.CompilerServices.SpecialName]
    IRequestMapper Source();
    [System.Runtime.CompilerServices.SpecialName]
    spr6677 Settings();
}
