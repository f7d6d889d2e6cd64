/*
 * Holds a resource path with its content type and base path, and ResolvePath turns the path into
 * one under the base path.
 */
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System;
namespace LanvoDex.Actions
{
    internal class ResourceLocator
    {
        private string relativePath;
        internal System.Type ContentType;
        internal string BasePath;
        public ResourceLocator(string path, System.Type contentType, string basePath)
        {
            relativePath = path;
            ContentType = contentType;
            BasePath = basePath;
        }
        internal string ResolvePath()
        {
            int messageId = 6;
            // If the base path, with its leading slashes removed, appears anywhere in the path,
            // the path is returned unchanged; otherwise the base path, a separator string and the
            // path are joined. A null path or base path throws NullReferenceException.
            if (relativePath.IndexOf(BasePath.TrimStart(new char[1]
            {
                '/'
            })) >= 0)
            {
                return relativePath;
            }
            return BasePath + PdfNamedAction.b("", messageId) + relativePath;
        }
    }
}
