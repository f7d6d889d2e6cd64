internal class SessionRunner
{
	internal static void RunSession(Workbook2 A_0)
	{
		// The flag is raised for the load and always cleared in finally, even if loading throws.
		A_0.Document().UnescapeStrings = true;
		try
		{
			new PackageLoader(A_0).LoadPackage();
		}
		finally
		{
			A_0.Document().UnescapeStrings = false;
			A_0.adae.gll.Release();
		}
	}
}
