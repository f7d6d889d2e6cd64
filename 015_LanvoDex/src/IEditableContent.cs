/// <summary>
/// A cloneable, disposable stream object that reports modified and visible flags; Duplicate and
/// Snapshot each return another IEditableContent.
/// </summary>
internal interface IEditableContent : IStreamBase, System.ICloneable, System.IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsModified();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	IEditableContent Duplicate();

	IEditableContent Snapshot();
}
