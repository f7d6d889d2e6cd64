/// <summary>
/// Creates an IPainter for a given RenderContext2.
/// </summary>
internal interface IFactory
{
    IPainter Create(RenderContext2 context);
}
