/*
 * Declares static fields that all instances of this partial class share: a size, a string-keyed
 * dictionary of string lists, and a list of pending names.
 */
using System.Collections.Generic;

internal partial class ContentStreamReader
{
	private static int BufferSize;

	private static Dictionary<string, List<string>> NamesByKey;

	private static List<string> PendingNames;
}
