/*
 * Exposes one static string, computed from RecordTableEnumerator.b at type initialization.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class DefaultTexts
{
	public static string Text = RecordTableEnumerator.b("", 16);
}
