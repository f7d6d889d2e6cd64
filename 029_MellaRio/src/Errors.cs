// Written from its callers (NameRangeCollection.2): the exception messages the named-range collection throws, a message
// holder no folder holds; the texts say what each name says.
internal static class Errors
{
    internal const string ARGUMENTNULL = "Argument cannot be null.";
    internal const string INVALIDARGUMENTEXCEPTION = "Invalid argument.";
    internal const string ITEM_WITH_SUCH_NAME_ALREADY_EXIST = "{0} with such name already exists.";
    internal const string PARENT_NOT_FOUND = "Parent not found.";
    internal const string WRONG_COLUMN_INDEX = "Wrong column index.";
    internal const string WRONG_INDEX = "Wrong index.";
}
