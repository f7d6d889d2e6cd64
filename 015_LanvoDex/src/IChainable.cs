/// <summary>
/// A renderable link that attaches to a Graphics2 and links to a next IChainable.
/// </summary>
internal interface IChainable : IRenderable
{
    void Attach(Graphics2 graphics);

    void Link(IChainable next);

    IChainable Next();
}
