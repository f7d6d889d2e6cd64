internal class ShapeFactory : ActionValue
{
    public PenSettings __n5feceb66ffc86f38d952786c(ChartElementLayout layout)
    {
        ActionValue value = layout.Settings().anze(layout);
        return value.__n5feceb66ffc86f38d952786c(layout);
    }

    public ActionValue __n5feceb66ffc86f38d952786c()
    {
        return new ShapeFactory();
    }
}
