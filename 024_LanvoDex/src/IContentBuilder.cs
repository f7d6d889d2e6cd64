/// <summary>
/// Contract for producing a Content2 through a parameterless Build call.
/// </summary>
internal interface IContentBuilder
{
	Content2 Build();
}
