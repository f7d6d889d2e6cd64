/*
 * Internal download behavior: Open is 0, PromptDialog is 1.
 */
namespace MellaRio
{
    internal enum HttpDownloadType
    {
        Open,
        PromptDialog
    }
}
