/// <summary>
/// Identifiable item that measures its size, resolving fonts through the given resolver.
/// </summary>
internal interface IMeasurable : IHasIdentity {
    System.Drawing.SizeF Measure(FontResolver resolver);
}
