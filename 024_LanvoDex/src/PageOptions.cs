/// <summary>
/// Per-page flags, text fields that start empty, and an item list created for each instance.
/// </summary>
internal class PageOptions
{
	internal bool IsVisible;

	internal bool IsEnabled;

	internal string Title = "";

	internal string Label = "";

	internal string Description = "";

	internal bool IsDirty;

	internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
}
