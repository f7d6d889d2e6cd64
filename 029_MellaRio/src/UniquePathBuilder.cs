/*
 * Builds a path from the workbook's document properties when Password is set: a separator is added
 * if missing, then a string from RecordTableEnumerator.b and a new GUID. Otherwise Path stays
 * null.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class UniquePathBuilder
{
	internal string Path;
	internal PathResolver Source;

	public UniquePathBuilder(Workbook3 workbook)
	{
		Source = new PathResolver(workbook);
		if (workbook.DocumentProperties() != null)
		{
			ConverterOptionsBase options = workbook.DocumentProperties();
			if (options.Password != null)
			{
				Path = options.Password;
				char last = Path[Path.Length - 1];
				if (last != '/' && last != '\\')
				{
					Path = Path + '/';
				}
				Path = Path + RecordTableEnumerator.b("", 5) + Guid.NewGuid().ToString();
			}
		}
	}
}
