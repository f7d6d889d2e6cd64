/// <summary>
/// Checks and builds a fixed record header. BuildHeader fills a KeyCollection2 with constant
/// values, ReadContent compares that against the stream and throws on mismatch, CreateEntry turns
/// it into the key to write, and CreateNext passes reading on to a RecordReader2.
/// </summary>
internal class HeaderRecord3 : ArchiveBase
    {
        public static KeyCollection2 BuildHeader()
        {
            KeyCollection2 result = new KeyCollection2();
            result.SetAltShort(15);
            result.SetShort(0);
            result.SetInt(61443);
            return result;
        }

        protected override void ReadContent(System.IO.BinaryReader reader)
        {
            if (!KeyCollection2.MatchesStream(BuildHeader(), reader))
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
        }

        protected override ByteBuffer6 CreateEntry()
        {
            return BuildHeader().BuildKey();
        }

        protected override RecordBase CreateNext()
        {
            return new RecordReader2();
        }

        public HeaderRecord3()
        {
        }
    }
