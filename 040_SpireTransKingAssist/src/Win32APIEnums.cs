/*
 * Named Win32 values: error-mode flags, LoadLibraryEx options, the WM_PRINT and WM_PRINTCLIENT
 * message codes, and the drawing flags sent with those messages.
 */
namespace Spire.TransKing.Assist
{
	public enum FocusStates
	{
		Unfocused,
		Focused
	}

	public enum SetErrorModeFlags
	{
		None = 0,
		FailCriticalErrors = 1,
		NoGpFaultErrorBox = 2,
		NoAlignmentFaultExcept = 4,
		NoOpenFileErrorBox = 32768
	}

	public enum LoadLibraryExFlags
	{
		DontResolveDllReferences = 1,
		LoadLibraryAsDatafile = 2,
		LoadWithAlteredSearchPath = 8,
		LoadIgnoreCodeAuthzLevel = 16
	}

	public enum WindowMessageFlags
	{
		Print = 791,
		PrintClient = 792
	}

	public enum WmPrintFlags
	{
		/// <summary>
		/// Separate bits meant to be ORed together; CheckVisible skips drawing when the window is
		/// hidden.
		/// </summary>
		CheckVisible = 1,
		NonClient = 2,
		Client = 4,
		EraseBackground = 8,
		Children = 16,
		Owned = 32
	}
}
