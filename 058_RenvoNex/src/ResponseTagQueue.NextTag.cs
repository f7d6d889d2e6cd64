// Members of ResponseTagQueue written from their callers (FolderSelectCommand, ExamineFolderCommand): the next command
// tag, as NextTag gives it.
internal partial class ResponseTagQueue
{
	internal string GetNextTag()
	{
		return NextTag();
	}
}
