internal class ForwardingVisitor : BaseVisitor
{
	#region Constructors

	/// <summary>
	/// Initializes a new instance for the specified element.
	/// </summary>
	/// <param name="setting">The element whose content is forwarded.</param>
	internal ForwardingVisitor(LayoutElement3 setting)
	{
		xnp = setting;
	}
	#endregion

    internal override void __n5feceb66ffc86f38d952786c(DocumentWriterBase renderer)
    {
        renderer.__n5feceb66ffc86f38d952786c(xnp.Context(), xnp.Entries());
    }
}
