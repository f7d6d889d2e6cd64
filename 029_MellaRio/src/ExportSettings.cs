/*
 * Bundles an export's format, path and prefix with a hashtable of options.
 */
using System.Collections;

internal class ExportSettings
{
    internal Hashtable Options = new Hashtable(29);

    internal string Format;

    internal string Path;

    internal string Prefix;
}
