/*
 * Stores relative, dims (by reference) and border in fields after passing the context to the base.
 */
using System;

internal class TileDecoder : DecoderStateBase
{
    public TileDecoder(DocumentContext destination, bool relative, Int32[] dims, Int32 border)
      : base(destination)
    {
        this.kde = relative;
        this.kdg = dims;
        this.kdf = border;
    }
}
