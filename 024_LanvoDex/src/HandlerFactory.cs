/*
 * Maps a KeyedObject to a new reader: Create tests the key against three FontInfoProvider values
 * in turn and returns a fresh ImageHandler2, TextHandler or FallbackHandler.
 */
using System;


using System.Runtime;


using LanvoDex.General.Paper.Font.Fontprogram;

using LanvoDex.General.Paper.Font.Type3;

using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.PostScript;

using LanvoDex.General.Paper.Font.Type1.Loader.Parsing.Streams;

using LanvoDex.General.Paper.Font.OpenType;

using LanvoDex.General.Paper.Font.CIDFonts;

using LanvoDex.General.Paper.Font.Type1.Loader.Parsing.Tokenizing;

internal class HandlerFactory : IHandlerFactory
{
    public HandlerFactory()
    {
    }
    public ReaderBase Create(KeyedObject key)
    {
        // Keys are compared with ==, each call builds a new handler, and a key that matches none
        // of the three throws NotSupportedException.
        if (key == FontInfoProvider.ogw())
        {
            return new ImageHandler2();
        }
        else if (key == FontInfoProvider.ogx())
        {
            return new TextHandler();
        }
        else if (key == FontInfoProvider.ogy())
        {
            return new FallbackHandler();
        }
        else
        {
            throw new NotSupportedException();
        }
    }
}
