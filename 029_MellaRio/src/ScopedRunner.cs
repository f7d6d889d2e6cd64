/// <summary>
/// Sets abxj while a PackageLoader runs awxm(), then clears it and calls awus() even if loading
/// throws.
/// </summary>
internal class ScopedRunner
{
	internal static void RunWithContext(EvaluationContext context)
	{
		context.ahgo().abxj = true;
		try
		{
			PackageLoader loader = new PackageLoader(context);
			loader.awxm();
		}
		finally
		{
			context.ahgo().abxj = false;
			context.ahfz.adwk.awus();
		}
	}
}
