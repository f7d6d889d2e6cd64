/// <summary>
/// ITextRun extension exposing subscribers and a source ITextRun state.
/// </summary>
internal interface IStyledElement : ITextRun
{
    [System.Runtime.CompilerServices.SpecialName]
    ObservableItemList GetSubscribers();

    [System.Runtime.CompilerServices.SpecialName]
    ITextRun GetSourceState();
}
