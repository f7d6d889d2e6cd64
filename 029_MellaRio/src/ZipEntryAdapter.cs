/// <summary>
/// Exposes both ZipEntry constructors, casting the handle to ApplicationImplementation and passing
/// the other arguments through unchanged.
/// </summary>
internal class ZipEntryAdapter : ZipEntry
{
	internal ZipEntryAdapter(NativeHandle handle, object owner)
		: base((ApplicationImplementation)handle, owner)
	{
	}

	internal ZipEntryAdapter(NativeHandle handle, object owner, bool flag)
		: base((ApplicationImplementation)handle, owner, flag)
	{
	}
}
