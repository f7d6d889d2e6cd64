namespace RenvoNex
{
    // The names the .msg readers use for an entry's name (the key its handler is looked up by).
    internal abstract partial class EntryDescriptor
    {
        public string GetName()
        {
            return StreamName();
        }

        public string RefName()
        {
            return StreamName();
        }

        public string Key()
        {
            return StreamName();
        }

        public string __nef2d127de37b942baad06145()
        {
            return StreamName();
        }
    }
}
