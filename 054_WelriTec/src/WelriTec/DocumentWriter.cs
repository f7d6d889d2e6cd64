/*
 * Holds the common state of a document writer (a title plus sealed, active, read-only, hidden and
 * locked flags) and builds the matching subclass for a file format. Create picks jh for Docx,
 * Docm, Dotx and Dotm, ov for WordML, and OpenDocumentOptions for Odt and Ott. Reset freezes a
 * writer by sealing it, making it read-only and marking it inactive.
 */
using System;
using WelriTec.Interface;

namespace WelriTec
{
    internal abstract class DocumentWriter
    {
        private bool isSealed = false;
        /// <summary>
        /// A new writer starts active, every other flag starts false, and the title starts null.
        /// </summary>
        private bool isActive = true;
        private bool isReadOnly = false;
        private string title = null;
        private bool isHidden = false;
        private bool isLocked = false;

        public abstract WelriTec.FileFormat Format { get; set; }

        /// <summary>
        /// Leaves IsHidden, IsLocked and Title unchanged; a subclass can override this to reset
        /// more.
        /// </summary>
        internal virtual void Reset()
        {
            this.IsSealed = true;
            this.IsReadOnly = true;
            this.IsActive = false;
        }

        internal bool IsSealed
        {
            get { return isSealed; }
            set { isSealed = value; }
        }

        /// <summary>
        /// Defaults to false; a subclass can override it.
        /// </summary>
        internal virtual bool IsExportOnly
        {
            get { return false; }
        }

        internal virtual bool IsEnabledByDefault
        {
            get { return true; }
        }

        internal bool IsActive
        {
            get { return this.isActive; }
            set { this.isActive = value; }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set { this.isReadOnly = value; }
        }

        public bool IsHidden
        {
            get { return this.isHidden; }
            set { this.isHidden = value; }
        }

        public bool IsLocked
        {
            get { return this.isLocked; }
            set { this.isLocked = value; }
        }

        public static DocumentWriter Create(
            WelriTec.FileFormat format)
        {
			switch (format)
			{
                case WelriTec.FileFormat.Dotm:
                case WelriTec.FileFormat.Docm:
				case WelriTec.FileFormat.Dotx:
				case WelriTec.FileFormat.Docx:
					return new jh(format);
				case WelriTec.FileFormat.WordML:
					return new ov();
				case WelriTec.FileFormat.Odt:
				case WelriTec.FileFormat.Ott:
					return new OpenDocumentOptions(format);
                default:
                    break;
            }
            // For example, FileFormat.Docm returns a jh built with Docm, while any format not
            // listed above reaches this throw.
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 8));
        }

		public static DocumentWriter FindByName(string name)
		{
			return null;
		}
    }
}
