/// <summary>
/// Page section adding nothing beyond PageSectionBase and its descriptor constructor.
/// </summary>
internal class UnimplementedPageVisitor : PageSectionBase
{
	internal UnimplementedPageVisitor(PageDescriptor2 descriptor)
		: base(descriptor)
	{
	}
}
