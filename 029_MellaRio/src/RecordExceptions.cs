// The one-argument constructors of the record-reading exceptions: their own parameterless constructors chain to
// this("") and the record readers throw them with a message only (no inner exception).
using System;

internal partial class TableLoadException
{
	public TableLoadException(string message)
		: base(message)
	{
	}
}

internal partial class TableParseException
{
	public TableParseException(string message)
		: base(message)
	{
	}
}

internal partial class SpreadsheetException
{
	public SpreadsheetException(string message)
		: base(message)
	{
	}
}

internal partial class ApplicationFailureException
{
	public ApplicationFailureException(string message)
		: base(message)
	{
	}
}
