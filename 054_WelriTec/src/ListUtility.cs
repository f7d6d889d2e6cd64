/*
 * Static-only holder; ResetListState returns without changing anything.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class ListUtility
{
	private ListUtility()
	{
	}

	internal static void ResetListState(DocumentWriter writer, ListOptions options)
	{
	}
}
