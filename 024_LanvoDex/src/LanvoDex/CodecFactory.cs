/*
 * Picks a converter for a format item by comparing it in turn with the Type1, archive and text
 * formats from Context2; any other item throws NotSupportedException.
 */
using System;

namespace LanvoDex
{
    internal class CodecFactory : IConverter
    {
        public CodecFactory()
        {
        }

        public IConverter2 Convert(NamedItem item)
        {
            if (item == Context2.Type1Format())
            {
                return new Type1FontBuilder();
            }

            if (item == Context2.ArchiveFormat())
            {
                return new ArchiveConverter();
            }

            if (item == Context2.TextFormat())
            {
                return new TextCodec();
            }

            throw new System.NotSupportedException();
        }
    }
}
