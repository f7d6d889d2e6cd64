/// <summary>
/// Answers one yes-or-no question through IsFlagged.
/// </summary>
internal interface IFlagged
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsFlagged();
}
