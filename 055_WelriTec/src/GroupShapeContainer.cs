using WelriTec.Core.Escher;

/// <summary>
/// Represents an escher group shape container.
/// </summary>
internal class GroupShapeContainer : ContainerBase
{
    /// <summary>
    /// Gets the properties of the group shape.
    /// </summary>
    /// <returns>Group shape properties, or null if there are none.</returns>
    internal ShapeProperties GetGroupProperties()
    {
        var options = Child[0] as GroupShapeOptions;
        if (options != null)
        {
            return options.Fsp;
        }
        return null;
    }

    internal GroupShapeContainer(WelriTec.Document doc)
        :base(MSOFBT.msofbtSpgrContainer, doc)
    {
    }
}
