// The current-token view of ChunkDecoder (ChunkDecoder.DecodeSession.Tokens() returns `new Command(owner)`, as its twin
// EscapeDecoder.CharReader.Tokens returns a TokenRef over the decoder, like ChunkDecoder.ChunkCursor's RecordCursor); declared
// in no copy. Written from its compiled caller: the constructor over the decoder. Its getters are read only by the left-out
// ContentWriter2.6.cs (kind hbm, value hbo, chars hbr/hbs/hbt) and go in with it.
internal struct Command
{
    private ChunkDecoder owner;

    internal Command(ChunkDecoder decoder)
    {
        owner = decoder;
    }
}
