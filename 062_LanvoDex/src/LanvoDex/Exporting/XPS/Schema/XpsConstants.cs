// The names XpsConverter reads the package's core properties by (the OPC core-properties element names, public spec data), their date format, and the warning text it draws.
namespace LanvoDex.Exporting.XPS.Schema
{
    internal static class XpsConstants
    {
        // The root element and the property elements of the core properties part (cp:, dc: and dcterms: names).
        internal const string UrnCore = "coreProperties";
        internal const string Category = "category";
        internal const string Created = "created";
        internal const string Creator = "creator";
        internal const string Identifier = "identifier";
        internal const string Keywords = "keywords";
        internal const string Language = "language";
        internal const string Version = "version";
        internal const string Modified = "modified";
        internal const string Subject = "subject";
        internal const string Title = "title";
        internal const string Description = "description";

        // dcterms:created / dcterms:modified are W3CDTF date-times in UTC.
        internal const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";

        // The warning text drawn on the first converted page: a hidden string of the product, held by no file;
        // the plainest holder gives no text.
        internal static readonly string Warn = string.Empty;
    }
}
