/*
 * Wraps a NativeFileInfo header and answers open, locked, stream-name and size queries from it.
 * The parameterless constructor leaves the header at its default until a subclass calls SetHeader.
 */
namespace RenvoNex
{
    internal abstract partial class EntryDescriptor : IRecordHeader
    {
        private NativeFileInfo fileInfo;

        internal EntryDescriptor(NativeFileInfo A_0)
        {
            this.fileInfo = A_0;
        }

        internal EntryDescriptor()
        {
        }

        public virtual bool IsOpen()
        {
            return fileInfo.Owner == PriorityLevel2.Open;
        }

        public virtual bool IsLocked()
        {
            return fileInfo.Owner == PriorityLevel2.Locked;
        }

        public virtual string StreamName()
        {
            return fileInfo.FileName;
        }

        protected NativeFileInfo GetHeader()
        {
            return fileInfo;
        }

        protected void SetHeader(NativeFileInfo A_0)
        {
            fileInfo = A_0;
        }

        protected internal virtual bool IsLocked2()
        {
            // Returns false here whatever the header holds; subclasses may override it.
            return false;
        }

        public virtual long Size()
        {
            return fileInfo.Size;
        }
    }
}
