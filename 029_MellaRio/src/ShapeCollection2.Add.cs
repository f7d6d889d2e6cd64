// Adding a chart to a worksheet's chart list (ShapeCollection2), under the name the sheet readers call.
internal partial class ShapeCollection2
{
    internal void Add(SheetContext context)
    {
        AddItem(context);
    }
}
