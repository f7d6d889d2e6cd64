/*
 * Plain holder for an EffectBase setting and an ActionValue context. Both stay null until their
 * setters run, and each getter returns whatever was last assigned.
 */
using System.Runtime.CompilerServices;

internal class ElementConfig
{
    private EffectBase settings;

    private ActionValue context;

    [SpecialName]
    public EffectBase Settings()
    {
        return settings;
    }

    [SpecialName]
    public void Settings(EffectBase value)
    {
        settings = value;
    }

    [SpecialName]
    public ActionValue Context()
    {
        return context;
    }

    [SpecialName]
    public void Context(ActionValue value)
    {
        context = value;
    }
}
