/*
 * Holds the parts of a file location as plain string fields. The four-argument constructor stores
 * them, and when the separator equals a string from RecordTableEnumerator.b and the path looks
 * like a drive-letter path, it puts that same string in front of the path.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class FileLocation
{
    internal string root;
    internal string prefix;
    internal string suffix;
    internal string path;
    internal string separator;

    internal FileLocation()
    {
        this.prefix = null;
        this.suffix = null;
        this.path = null;
        this.separator = null;
    }

    internal FileLocation(string prefix, string suffix, string path, string separator)
    {
        int key = 12;
        this.prefix = prefix;
        this.suffix = suffix;
        // A drive-letter path here is longer than three characters and is made of an ASCII letter,
        // a colon, then a slash or backslash; for example "C:\x" passes, while "C:\" (too short)
        // and "1:\x" do not.
        if (separator != null
            && separator.Equals(RecordTableEnumerator.b("", key))
            && path != null
            && path.Length > 3
            && path[1] == ':'
            && (path[2] == '/' || path[2] == '\\')
            && ((path[0] >= 'a' && path[0] <= 'z') || (path[0] >= 'A' && path[0] <= 'Z')))
        {
            path = RecordTableEnumerator.b("", key) + path;
        }

        this.path = path;
        this.separator = separator;
    }
}
