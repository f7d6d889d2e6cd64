/// <summary>
/// Resolves an ActionContext to an IEffectOrderProvider.
/// </summary>
internal interface IFontResolver
{
    IEffectOrderProvider Resolve(ActionContext A_0);
}
