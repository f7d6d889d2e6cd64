/*
 * Forwards each operation to the parser's ivs object. Strings and character ranges go first
 * through the parser's iwb call with false, and only the key of the returned TableSlot reaches
 * luf, as in PutRecord. The stored index is used only by SaveState, which copies the string from
 * lug into that entry of the parser's ivv.hvq.
 */
using System.Runtime.CompilerServices;

internal struct BufferSlot
{
    private RtfParserBase parser;
    private int index;

    internal BufferSlot( RtfParserBase parser, int index )
    {
        this.parser = parser;
        this.index = index;
    }

    [SpecialName]
    internal int Length()
    {
        return this.parser.ivs.lue();
    }

    [SpecialName]
    internal PropertyValue Item( int position )
    {
        return this.parser.ivs.luf( position );
    }

    internal void Put( PropertyValue value )
    {
        this.parser.ivs.luf( value );
    }

    internal void PutRecord( TableSlot slot )
    {
        this.parser.ivs.luf( slot.ToKey() );
    }

    internal void PutText( string text )
    {
        TableSlot slot = this.parser.iwb( false, text );
        this.parser.ivs.luf( slot.ToKey() );
    }

    internal void PutChars( char[] chars, int start, int count )
    {
        TableSlot slot = this.parser.iwb( false, new CharSpan( chars, start, count ) );
        this.parser.ivs.luf( slot.ToKey() );
    }

    internal void SaveState()
    {
        string text = this.parser.ivs.lug();
        this.parser.ivv.hvq[this.index].hwr = text;
    }

    internal void Flush()
    {
        this.parser.ivs.luf();
    }
}
