/*
 * Exposes file operations to COM automation clients through late-bound dispatch under a fixed
 * GUID; every method forwards its arguments to a static RecordTable6 member, and GetTempFolderName
 * converts that member's result to a string.
 */
using System;
using System.Runtime.InteropServices;


#pragma warning disable 1591
[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), Guid("ebc25cf6-9120-4283-b972-0e5520d0000F")]
internal class ComFileService
{
	public bool PathExists(string fileName)
	{
		return RecordTable6.fdp(fileName);
	}

	public bool TryDeletePath(string fileName)
	{
		return RecordTable6.fdk(fileName, true);
	}

	public bool IsDirectoryPath(string fileName)
	{
		return RecordTable6.fdu(fileName);
	}

	public bool CopyFile(string fileName, string destination)
	{
		return RecordTable6.fdk(fileName, destination);
	}

	public void DeletePath(string fileName)
	{
		RecordTable6.fdk(fileName);
	}

	public string GetTempFolderName()
	{
		return RecordTable6.ffh().ToString();
	}
}
