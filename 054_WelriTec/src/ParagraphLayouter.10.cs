/*
 * Works out line heights, text positions and tab leaders for laid-out paragraphs. The two
 * MeasureHeight overloads share one walk over a block's first child and differ only in whether the
 * font comes back as a System.Drawing.Font or a FontDescriptor. DrawParagraphText uses
 * GetTabLeaderText to pick the leader string, then measures it with the internal metrics or the
 * system font, depending on UseInternalFontMetrics. GetContentHeight finds the top edge of a
 * block's first inline content, and IsEmptyParagraph is a plain emptiness test.
 */
using WelriTec.Documents;

internal 
partial class ParagraphLayouter : RendererBase, System.IDisposable {
    /// <summary>
    /// Returns the block's own height, cut down to the tallest text-range child of its first child
    /// when that is smaller. A_1 starts as the paragraph's break-character font and is replaced by
    /// the font of that tallest range. For example, a block 20 high whose ranges are 12 and 15 high
    /// returns 15 with the 15-high range's font. Ranges of equal height keep the first one's font,
    /// because the comparison is strict. A null block, or one owned by neither a paragraph line nor
    /// a paragraph, returns 0 and leaves A_1 unchanged.
    /// </summary>
    float MeasureHeight ( LayoutBlock A_0, ref System.Drawing.Font A_1 ) {
        float 
        a = 0;
        if ( A_0 == null )
            return 0;
        if ( A_0.Owner () is LayoutLine && ( A_0.Owner () as LayoutLine ).Root () is Paragraph )
        {
            a = A_0.Bounds ().Height;
            Paragraph 
            paragraph = ( A_0.Owner () as LayoutLine ).Root () as Paragraph;
            A_1 = GetFont ( paragraph.BreakCharacterFormat );
            var 
            textRange = A_0.Children ().ItemAt ( 0 );
            float 
            height = 0f;
            foreach ( var 
            item in textRange.Children () )
            {
                var 
                otherEntity = item.Owner ();
                // A drawing shape is unwrapped so that text inside it counts the same as a direct
                // text range.
                if ( otherEntity is DrawingShape )
                    otherEntity = ( otherEntity as DrawingShape ).InnerElement ();
                if ( otherEntity is WelriTec.Fields.TextRange && height < item.Bounds ().Height )
                {
                    height = item.Bounds ().Height;
                    A_1 = GetRangeFont ( otherEntity as WelriTec.Fields.TextRange );
                }
            }
            // A height of 0 means no text range was found, so the full block height stands.
            if ( height > 0 && height < a )
                a = height;
        } else if ( A_0.Owner () is Paragraph )
        {
            a = A_0.Bounds ().Height;
            Paragraph 
            paragraph = A_0.Owner () as Paragraph;
            A_1 = GetFont ( paragraph.BreakCharacterFormat );
            var 
            textRange = A_0.Children ().ItemAt ( 0 );
            float 
            height = 0f;
            foreach ( var 
            item in textRange.Children () )
            {
                var 
                otherEntity = item.Owner ();
                if ( otherEntity is DrawingShape )
                    otherEntity = ( otherEntity as DrawingShape ).InnerElement ();
                if ( otherEntity is WelriTec.Fields.TextRange && height < item.Bounds ().Height )
                {
                    height = item.Bounds ().Height;
                    A_1 = GetRangeFont ( otherEntity as WelriTec.Fields.TextRange );
                }
            }
            if ( height > 0 && height < a )
                a = height;
        } else
            return 0f;
        return a;
    }
    /// <summary>
    /// Same walk as the Font overload above, but fills a FontDescriptor through GetAsciiFormat and
    /// MeasureRange instead of real Font objects.
    /// </summary>
    float MeasureHeight ( LayoutBlock A_0, ref FontDescriptor A_1 ) {
        float 
        a = 0;
        if ( A_0 == null )
            return 0;
        if ( A_0.Owner () is LayoutLine && ( A_0.Owner () as LayoutLine ).Root () is Paragraph )
        {
            a = A_0.Bounds ().Height;
            Paragraph 
            paragraph = ( A_0.Owner () as LayoutLine ).Root () as Paragraph;
            A_1 = GetAsciiFormat ( paragraph.BreakCharacterFormat );
            var 
            textRange = A_0.Children ().ItemAt ( 0 );
            float 
            height = 0f;
            foreach ( var 
            item in textRange.Children () )
            {
                var 
                otherEntity = item.Owner ();
                if ( otherEntity is DrawingShape )
                    otherEntity = ( otherEntity as DrawingShape ).InnerElement ();
                if ( otherEntity is WelriTec.Fields.TextRange && height < item.Bounds ().Height )
                {
                    height = item.Bounds ().Height;
                    A_1 = MeasureRange ( otherEntity as WelriTec.Fields.TextRange );
                }
            }
            if ( height > 0 && height < a )
                a = height;
        } else if ( A_0.Owner () is Paragraph )
        {
            a = A_0.Bounds ().Height;
            Paragraph 
            paragraph = A_0.Owner () as Paragraph;
            A_1 = GetAsciiFormat ( paragraph.BreakCharacterFormat );
            var 
            textRange = A_0.Children ().ItemAt ( 0 );
            float 
            height = 0f;
            foreach ( var 
            item in textRange.Children () )
            {
                var 
                otherEntity = item.Owner ();
                if ( otherEntity is DrawingShape )
                    otherEntity = ( otherEntity as DrawingShape ).InnerElement ();
                if ( otherEntity is WelriTec.Fields.TextRange && height < item.Bounds ().Height )
                {
                    height = item.Bounds ().Height;
                    A_1 = MeasureRange ( otherEntity as WelriTec.Fields.TextRange );
                }
            }
            if ( height > 0 && height < a )
                a = height;
        } else
            return 0f;
        return a;
    }
    /// <summary>
    /// Draws a run of repeated leader characters that ends before the list tab stop. Nothing is
    /// drawn when the tab stop's leader style gives an empty string.
    /// </summary>
    void DrawParagraphText ( Paragraph A_0, ParagraphLayoutInfo A_1, float A_2, float A_3, float A_4 ) {
        string 
        leader = this.GetTabLeaderText ( A_1 );
        if ( leader != string.Empty )
        {
            float 
            marginWidth;
            // The width of one leader unit is taken from the list character format, using
            // whichever measuring path the renderer is set to.
            if ( UseInternalFontMetrics () )
            {
                System.Drawing.SizeF 
                sizeF = MeasureString7 ( leader, GetAsciiFormat ( A_1.ListCharacterFormat ), null );
                marginWidth = sizeF.Width;
            }
            else
            {
                System.Drawing.SizeF 
                sizeF = MeasureStringWithFont ( leader, A_1.ListCharacterFormat.Font, null );
                marginWidth = sizeF.Width;
            }
            var 
            textWidth = marginWidth;
            // A_2 is rounded up to a whole number of leader units before it is taken away from the
            // tab position. With TabPosition 100, A_2 30 and a unit width of 8: ceil(30/8)=4 gives
            // 32, so startPos is 68.
            float 
            startPos = A_1.TabPosition - ( float ) System.Math.Ceiling ( A_2 / textWidth ) * textWidth;
            string 
            leaderText = string.Empty;
            // Only whole units fit. In the example, floor(68/8)=8 copies of the leader are joined.
            int 
            count = ( int ) System.Math.Floor ( startPos / textWidth );
            for ( int 
            i = 0;
            i < count; ++i )
            {
                leaderText += leader;
            }
            System.Drawing.SizeF 
            size;
            // The joined string is measured again with the paragraph's own character format, not
            // the list format, because that is the format it is drawn with.
            if ( UseInternalFontMetrics () )
                size = MeasureString7 ( leaderText, GetAsciiFormat ( A_1.GetCharacterFormat () ), null );
            else
                size = MeasureStringWithFont ( leaderText, A_1.GetCharacterFormat ().Font, null );
            var 
            format = A_0.Format;
            // The rectangle starts startPos to the left of A_3, which puts the leader's right side
            // against A_3.
            System.Drawing.RectangleF 
            layoutRectangleF = new System.Drawing.RectangleF ( A_3 - startPos, A_4, size.Width, size.Height );
            DrawText ( leaderText, A_1.GetCharacterFormat (), format, layoutRectangleF, size.Width, new TextDrawSettings { TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal } );
        }
        return;
    }
    /// <summary>
    /// Maps the list tab stop's leader style to the text that is repeated. Any style other than
    /// Dotted, Hyphenated or Single gives an empty string, and DrawParagraphText then skips
    /// drawing.
    /// </summary>
    string GetTabLeaderText ( ParagraphLayoutInfo A_0 ) {
        string 
        leader = string.Empty;
        switch ( A_0.ListTabStop.TabLeader ) {
            case WelriTec.Documents.TabLeader.Dotted:
                leader = WelriTec.BookmarkStart.DecryptString ( "", 3 );
                break;
            case WelriTec.Documents.TabLeader.Hyphenated:
                leader = WelriTec.BookmarkStart.DecryptString ( "", 3 );
                break;
            case WelriTec.Documents.TabLeader.Single:
                leader = WelriTec.BookmarkStart.DecryptString ( "", 3 );
                break;
            default:
                break;
        }
        return leader;
    }
    /// <summary>
    /// Returns the Y of the first child owned by a text range, a drawing shape, an inline picture
    /// or an inline text-box table. If no such child comes first, it returns the block's own Y.
    /// </summary>
    float GetContentHeight ( LayoutBlock A_0 ) {
        int 
        i = 0;
        while ( i < A_0.Children ().Count )
        {
            var 
            range = A_0.Children ().ItemAt ( i );
            if ( range.Owner () is WelriTec.Fields.TextRange || range.Owner () is DrawingShape )
            {
                return range.Bounds ().Y;
            } else if ( range.Owner () is WelriTec.Fields.DocPicture &&
                ( WelriTec.Documents.TextWrappingStyle ) ( range.Owner () as WelriTec.Fields.DocPicture ).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline )
            {
                return range.Bounds ().Y;
            } else if ( range.Owner () is WelriTec.Table && ( range.Owner () as WelriTec.Table ).IsTextBox && ( WelriTec.Documents.TextWrappingStyle ) ( range.Owner () as WelriTec.Table ).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline )
            {
                return range.Bounds ().Y;
            }
            // The index moves on before the paragraph check. A child owned by a paragraph ends the
            // scan: the recursive result is returned even if later siblings would have matched.
            ++i;
            if ( range.Owner () is Paragraph )
                return GetContentHeight ( range );
        }
        return A_0.Bounds ().Y;
    }
    /// <summary>
    /// A null paragraph counts as not empty. True needs both empty text and no items.
    /// </summary>
    internal bool IsEmptyParagraph ( Paragraph A_0 ) {
        if ( A_0 == null )
            return false;
        if ( A_0.Text == "" && A_0.Items.Count == 0 )
            return true;
        else
            return false;
    }
}
