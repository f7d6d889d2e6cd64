/// <summary>
/// Declares two readers, each producing an IItemList from an ActionContext.
/// </summary>
internal interface IConverter
{
    IItemList Read(ActionContext context);
    IItemList ReadNode(ActionContext context);
}
