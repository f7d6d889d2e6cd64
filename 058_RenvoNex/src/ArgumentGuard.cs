/// <summary>
/// The argument checks of the storage code. Only kog is called by compiled code (DirEntry.cs's NamedValue:
/// IsValidName, and WriteTo, which encodes the name only when it holds): a name is there to be written. Declared in no
/// copy (the left-out CustomPropertyCollection calls CheckIsNullOrEmpty/CheckIsNull on it as well).
/// </summary>
internal static class ArgumentGuard
{
	internal static bool kog(string value)
	{
		return !string.IsNullOrEmpty(value);
	}
}
