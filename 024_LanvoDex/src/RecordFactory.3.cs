/// <summary>
/// Creates pens by obtaining a factory from the state's pen provider and delegating to it.
/// </summary>
class RecordFactory : PenFactory
{
    public PenStyle CreatePen(GraphicsStateStore state)
    {
        PenFactory factory = state.GetPenProvider().GetFactory(state);
        return factory.CreatePen(state);
    }

    public PenFactory CreateInstance()
    {
        return new RecordFactory();
    }
}
