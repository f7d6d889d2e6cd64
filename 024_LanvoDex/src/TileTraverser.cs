/*
 * Decodes a grid of tile indices and draws the chosen tiles onto a canvas. After the flags, the
 * run method reads six header values: columns, rows, origin X and Y, and two step values used like
 * cosine and sine. The index width in bits comes from the size of the tile set. An optional mask
 * marks grid cells whose tiles would fall wholly outside the canvas. Bit planes are decoded from
 * most to least significant into per-cell codes, and each unmasked cell's tile is then drawn at a
 * position that steps along the grid. Finally the canvas is either drawn into a writer's tile or
 * stored.
 */
using LanvoDex.Actions;

internal partial class TileTraverser : CacheBase
{
    /// <summary>
    /// writeToOutput decides, at the end of the run method, whether the canvas is drawn into a
    /// writer's output tile or stored.
    /// </summary>
    internal TileTraverser( ExecutionContext context, bool writeToOutput )
        : base( context )
    {
        this.anop = new FlagStore2();
        this.anoq = new BitEncoder();
        this.anor = writeToOutput;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        // The flags must be loaded before any GetFlagValue call below reads them.
        this.ReadFlags();

        // Each header value gets a fresh buffer filled by CodecHelper.aphs. The four-element
        // buffers are converted through qdy and the two-element ones through qdz.
        short[] buffer = new short[ 4 ];
        CodecHelper.aphs( buffer );
        int columns = this.anoq.qdy( buffer );
        buffer = new short[ 4 ];
        CodecHelper.aphs( buffer );
        int rows = this.anoq.qdy( buffer );
        buffer = new short[ 4 ];
        CodecHelper.aphs( buffer );
        int originX = this.anoq.qdy( buffer );
        buffer = new short[ 4 ];
        CodecHelper.aphs( buffer );
        int originY = this.anoq.qdy( buffer );
        buffer = new short[ 2 ];
        CodecHelper.aphs( buffer );
        int cosine = this.anoq.qdz( buffer );
        buffer = new short[ 2 ];
        CodecHelper.aphs( buffer );
        int sine = this.anoq.qdz( buffer );

        int[] tableIds = CodecTables.nim();
        ItemRecord record = CodecHelper.aphw( tableIds[ 0 ] );

        RowSegmentSet segments = ( RowSegmentSet )record;
        int bitCount = 0;
        int limit = 1;

        // bitCount is the smallest power-of-two exponent covering the tile count; for 5 tiles,
        // limit goes 1, 2, 4, 8, giving 3 bits.
        while ( limit < segments.adyp() )
        {
            bitCount++;
            limit <<= 1;
        }

        // All tiles are assumed to share the first tile's width and height for the mask's bounds
        // test.
        BlockTile firstTile = segments.adyq()[ 0 ];
        int tileWidth = firstTile.anom();
        int tileHeight = firstTile.anon();

        bool templateFlag = this.anop.GetFlagValue( PdfNamedAction.b( "膇賙觜詙踴跳趬躷世跰蝦虒蝋蝯蝔虻蝔虌蝟蝙虎虾螈蚯蛴蚚蚳蝨螃螖蚗螟蚅蚨螎蚁蚞蚘蝞螺蝔蚣橙螋赓", 0 ) ) != 0;

        int templateValue = this.anop.GetFlagValue( PdfNamedAction.b( "膇賙觜詙踴跳趬躷世跰蝦虒蝋蝯蝔虻蝔虌蝟蝙虎虾螈蚯蛴蚚蚳蝨螃螖蚗螟蚅蚨螎蚁蚞蚘蝞螺蝔蚣橙螋赓", 0 ) );

        if ( !templateFlag )
        {
            ktx.abvg( templateValue, ( RenderTarget )null );
            ktx.abvh();
        }

        int fillValue = this.anop.GetFlagValue( PdfNamedAction.b( "", 0 ) );
        BlockTile canvas = new BlockTile( qdn, qdo, ktx, ktw, kty );
        canvas.anon( fillValue );
        bool useMask = this.anop.GetFlagValue( PdfNamedAction.b( "", 0 ) ) != 0;
        BlockTile mask = null;

        // The product is taken as a long, so a grid with more than int.MaxValue cells is rejected
        // instead of wrapping when the codes array is sized.
        if ( columns < 0 || rows < 0 || ( long )columns * rows > int.MaxValue )
        {
            throw new System.IO.InvalidDataException();
        }

        if ( useMask )
        {
            mask = new BlockTile( columns, rows, ktx, ktw, kty );
            mask.anon( 0 );

            for ( int row = 0; row < rows; ++row )
            {
                for ( int column = 0; column < columns; ++column )
                {
                    // Positions are shifted right by 8 before comparison with the canvas bounds
                    // qdn and qdo. A cell is masked when its tile ends at or before 0, or starts
                    // at or past the bound, on either axis.
                    int x = originX + ( row * sine ) + ( column * cosine );
                    int y = originY + ( row * cosine ) - ( column * sine );

                    if ( ( ( x + tileWidth ) >> 8 ) <= 0 || ( x >> 8 ) >= qdn || ( ( y + tileHeight ) >> 8 ) <= 0 || ( y >> 8 ) >= qdo )
                    {
                        mask.anon( row, column, 1 );
                    }
                }
            }
        }

        if ( columns < 0 || rows < 0 || ( long )columns * rows > int.MaxValue )
        {
            throw new System.IO.InvalidDataException();
        }

        int[] codes = new int[ columns * rows ];
        short[] offsetsX = new short[ 4 ];
        short[] offsetsY = new short[ 4 ];
        offsetsX[ 0 ] = ( short )( templateValue <= 1 ? 3 : 2 );
        offsetsY[ 0 ] = -1;
        offsetsX[ 1 ] = -3;
        offsetsY[ 1 ] = -1;
        offsetsX[ 2 ] = 2;
        offsetsY[ 2 ] = -2;
        offsetsX[ 3 ] = -2;
        offsetsY[ 3 ] = -2;

        int index;

        // Each plane bit is XORed with the code's previous low bit, which turns Gray-coded planes
        // into binary indices; for example, plane bits 1 then 1 give codes 1 and then 2.
        for ( int plane = bitCount - 1; plane >= 0; --plane )
        {
            BlockTile bitPlane = new BlockTile( columns, rows, ktx, ktw, kty );
            bitPlane.anon( templateFlag, templateValue, false, useMask, mask, offsetsX, offsetsY, -1 );
            index = 0;

            for ( int row = 0; row < rows; ++row )
            {
                for ( int column = 0; column < columns; ++column )
                {
                    int bit = bitPlane.anoo( column, row ) ^ ( codes[ index ] & 1 );
                    codes[ index ] = ( codes[ index ] << 1 ) | bit;
                    index++;
                }
            }
        }

        int combination = this.anop.GetFlagValue( PdfNamedAction.b( "", 0 ) );
        index = 0;

        for ( int row = 0; row < rows; ++row )
        {
            int x = originX + ( row * sine );
            int y = originY + ( row * cosine );

            for ( int column = 0; column < columns; ++column )
            {
                if ( !useMask || mask.anoo( row, column ) != 1 )
                {
                    // Every decoded code is checked against the tile count before it is used as an
                    // index, so bad data raises InvalidDataException.
                    if ( codes[ index ] < 0 || codes[ index ] >= segments.adyp() )
                    {
                        throw new System.IO.InvalidDataException();
                    }

                    BlockTile tile = segments.adyq()[ codes[ index ] ];
                    canvas.anon( tile, x >> 8, y >> 8, combination );
                }

                // Each column steps x by cosine and y by minus sine, which matches the positions
                // used for the mask test.
                x += cosine;
                y -= sine;
                index++;
            }
        }

        // The combination operator here comes from qdr's flags, not from this traverser's own flag
        // store.
        if ( this.anor )
        {
            BlockWriter writer = CodecHelper.aphr( CodecTables.nin() );
            BlockTile output = writer.tiw();
            int operation = qdr.GetFlagValue( PdfNamedAction.b( "", 0 ) );
            output.anon( canvas, qdp, qdq, operation );
        }
        else
        {
            canvas.anol = CodecTables.nih();
            CodecHelper.aphs( canvas );
        }
    }

    private void ReadFlags()
    {
        short flags = CodecHelper.apia();
        this.anop.setFlags( flags );
    }
}
