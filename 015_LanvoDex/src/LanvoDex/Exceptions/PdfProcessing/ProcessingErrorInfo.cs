/*
 * Keeps an error message with its exception type and path, and builds a full message that names
 * the path only once.
 */
using System;
using LanvoDex.Actions;
namespace LanvoDex.Exceptions.PdfProcessing{
    internal class ProcessingErrorInfo{
        private string message;
        internal Type exceptionType;
        internal string path;
        public ProcessingErrorInfo(string message, Type exceptionType, string path){
            this.message = message;
            this.exceptionType = exceptionType;
            this.path = path;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal string GetFullMessage(){
            // Leading slashes are trimmed before the search, so path "/a/b" with message "a/b
            // failed" returns the message unchanged instead of putting the path in front of it a
            // second time.
            if (message.IndexOf(path.TrimStart(new char[] { '/' })) >= 0){
                return message;
            }
            return path + PdfNamedAction.b("", 9) + message;
        }
    }
}
