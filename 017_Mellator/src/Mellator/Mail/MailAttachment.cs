/*
 * Pairs a file with the name it is attached under. Setting File fills Name from the file name, but
 * only while Name is still null.
 */
using System.IO;

namespace Mellator.Mail
{
    public class MailAttachment
    {

        private FileInfo _File;
        public FileInfo File
        {
            set
            {
                this._File = value;
                if (this.Name == null) this.Name = value?.Name;
            }
            get { return this._File; }
        }
        public string Name { get; set; }
        public bool IsValid
        {
            // File must be set first; reading this with a null File throws NullReferenceException.
            get { return this.File.Exists; }
        }
    }
}
