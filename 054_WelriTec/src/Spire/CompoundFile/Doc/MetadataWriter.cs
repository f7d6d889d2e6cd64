/*
 * Collects eight string fields and four boolean fields under numeric field ids, then writes them
 * all to a ClipboardDataWriter in one fixed sequence. SetField stores a value and counts the call.
 * Flush does nothing until at least one SetField call has happened. After that it writes all
 * twelve values, so fields never set go out as null or false. The values sit between a call to
 * writer.__nef2d127de37b942baad06145 and a call to writer.__n2c624232cdd221771294dfbb.
 */
namespace Spire.CompoundFile.Doc
{
    internal class MetadataWriter
    {
        internal MetadataWriter(ClipboardDataWriter writer)
        {
            this.writer = writer;
        }

        internal void SetField(int fieldId, object value)
        {
            // The count rises before the switch, so ids outside 1921–1928 and 1980–1983, which are
            // otherwise ignored, still enable Flush. A value of the wrong type throws
            // InvalidCastException after counting, and a null passed for a bool field throws
            // NullReferenceException.
            changeCount++;
            switch (fieldId)
            {
                case 1921:
                    text1921 = (string)value;
                    break;
                case 1922:
                    text1922 = (string)value;
                    break;
                case 1923:
                    text1923 = (string)value;
                    break;
                case 1924:
                    text1924 = (string)value;
                    break;
                case 1925:
                    text1925 = (string)value;
                    break;
                case 1926:
                    text1926 = (string)value;
                    break;
                case 1927:
                    text1927 = (string)value;
                    break;
                case 1928:
                    text1928 = (string)value;
                    break;
                case 1980:
                    flag1980 = (bool)value;
                    break;
                case 1981:
                    flag1981 = (bool)value;
                    break;
                case 1982:
                    flag1982 = (bool)value;
                    break;
                case 1983:
                    flag1983 = (bool)value;
                    break;
            }
        }

        internal void Flush()
        {
            // changeCount is never reset, so once any field has been set, every later Flush writes
            // the full set again.
            if (changeCount == 0)
                return;
            // The write order, not the ids, fixes the output layout: 1927, 1981, 1921, 1983, 1922,
            // 1980, 1926, 1982, 1928, 1923, 1924, 1925, with each value under the same key
            // argument.
            writer.__nef2d127de37b942baad06145(spr6544.icy(1014));
            writer.WriteStringValue(spr6544.icy(1014), text1927);
            writer.WriteBooleanValue(spr6544.icy(1014), flag1981);
            writer.WriteStringValue(spr6544.icy(1014), text1921);
            writer.WriteBooleanValue(spr6544.icy(1014), flag1983);
            writer.WriteStringValue(spr6544.icy(1014), text1922);
            writer.WriteBooleanValue(spr6544.icy(1014), flag1980);
            writer.WriteStringValue(spr6544.icy(1014), text1926);
            writer.WriteBooleanValue(spr6544.icy(1014), flag1982);
            writer.WriteStringValue(spr6544.icy(1014), text1928);
            writer.WriteStringValue(spr6544.icy(1014), text1923);
            writer.WriteStringValue(spr6544.icy(1014), text1924);
            writer.WriteStringValue(spr6544.icy(1014), text1925);
            writer.__n2c624232cdd221771294dfbb();
        }

        private ClipboardDataWriter writer;
        private string text1927;
        private bool flag1981;
        private string text1921;
        private string text1922;
        private bool flag1980;
        private string text1926;
        private string text1928;
        private string text1923;
        private string text1924;
        private string text1925;
        private bool flag1983;
        private bool flag1982;
        private int changeCount;
    }
}
