/// <summary>
/// Translates an EntryContext into an ActionInfo through a single method.
/// </summary>
internal interface IPageTranslator
{
    ActionInfo Translate(EntryContext context);
}
