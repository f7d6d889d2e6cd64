/*
 * Groups layout elements into one styled text block that keeps a main run of children plus
 * optional leading and trailing child lists, and keeps a cached bounding rectangle covering all
 * three. Elements enter through the constructors, Add, AbsorbLeading and AbsorbTrailing, and each
 * of these ends by recomputing the cached bounds. Nested blocks and collections are flattened as
 * they are added, so the lists hold only leaf elements. Readers such as Text, Style, Location and
 * MergeSegments work on all three lists. MergeSegments sorts segments built from the lists and
 * joins neighbouring ones into merged runs of text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledTextBlock : ElementCollection
{
    /// <summary>
    /// True once AbsorbLeading has run; leadingChildren stays null until then, so every read of
    /// that list is guarded by this flag.
    /// </summary>
    private bool hasLeading;
    /// <summary>
    /// True once AbsorbTrailing has run; guards trailingChildren in the same way hasLeading guards
    /// leadingChildren.
    /// </summary>
    private bool hasTrailing;
    private ElementCollection leadingChildren;
    private ElementCollection trailingChildren;
    /// <summary>
    /// Cached union of the main, leading and trailing extents, rebuilt by UpdateBounds and shifted
    /// in place by the Location setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// FontStyle.Undefined marks the style as not yet computed; Add resets it so the Style getter
    /// recomputes it lazily.
    /// </summary>
    private FontStyle fontStyle;
    /// <summary>
    /// Share of the main text length that one style bit must exceed before ComputeStyle gives the
    /// block that style; set to 0.7 in the static constructor.
    /// </summary>
    private static float scriptSizeRatio;
    private static IComparer segmentComparer;

    internal StyledTextBlock( ElementCollection A_0 )
    {
        // Copies each child of the source by index through Add, which flattens nested blocks and
        // collections, and recomputes the bounds after each one.
        for ( int i = 0; i < A_0.qlp(); i++ )
        {
            Add( A_0.__n5feceb66ffc86f38d952786c( i ) );
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal StyledTextBlock( ElementWrapperList A_0 )
    {
        foreach ( ElementWrapper wrapper in A_0 )
        {
            // Each wrapper's element is added before jiw() is called on that wrapper.
            Add( wrapper.jja() );
            wrapper.jiw();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal StyledTextBlock( ArrayList A_0 ) : base(A_0)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal StyledTextBlock( ContainerElement A_0 ) : base( ( LayoutElement )A_0 )
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Visits the main children and reports this block's full Bounds first, then visits trailing
    /// and reports their bounds, then visits leading; the three abfq/abfr/abfs arguments tell the
    /// calls apart.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c( ElementVisitor A_0 )
    {
        base.hgz( A_0 );
        VisitorDispatch.abfw( A_0, Bounds, VisitorDispatch.abfq );
        if ( hasTrailing )
        {
            trailingChildren.__n5feceb66ffc86f38d952786c( A_0 );
            VisitorDispatch.abfw( A_0, trailingChildren.Bounds, VisitorDispatch.abfr );
        }
        if ( hasLeading )
        {
            leadingChildren.__n5feceb66ffc86f38d952786c( A_0 );
            VisitorDispatch.abfw( A_0, leadingChildren.Bounds, VisitorDispatch.abfs );
        }
    }

    internal override bool Add( LayoutElement A_0 )
    {
        bool result = true;
        // Leaf elements go straight into the main list; every other accepted type is flattened
        // recursively so that only leaves end up stored.
        if ( A_0 is ContainerElement || A_0 is TextElement )
        {
            base.Add( A_0 );
        }
        else
        {
            // StyledTextBlock must be tested before the ElementCollection branch because it
            // derives from ElementCollection; testing the other way round would lose its leading
            // and trailing lists.
            StyledTextBlock block = A_0 as StyledTextBlock;
            if ( block != null )
            {
                for ( int i = 0; i < block.qlp(); i++ )
                {
                    Add( block.__n5feceb66ffc86f38d952786c( i ) );
                }
                // The nested block's trailing and leading children keep their role here, while its
                // main children join this block's main list.
                if ( block.hasTrailing )
                {
                    for ( int j = 0; j < block.trailingChildren.qlp(); j++ )
                    {
                        AbsorbTrailing( block.trailingChildren.__n5feceb66ffc86f38d952786c( j ) );
                    }
                }
                if ( block.hasLeading )
                {
                    for ( int k = 0; k < block.leadingChildren.qlp(); k++ )
                    {
                        AbsorbLeading( block.leadingChildren.__n5feceb66ffc86f38d952786c( k ) );
                    }
                }
            }
            else
            {
                ElementCollection collection = A_0 as ElementCollection;
                if ( collection != null )
                {
                    foreach ( ElementWrapper wrapper in collection )
                    {
                        Add( wrapper.jja() );
                    }
                }
                else
                {
                    ElementSource source = A_0 as ElementSource;
                    if ( source != null )
                    {
                        foreach ( ElementWrapper wrapper in source )
                        {
                            Add( wrapper.jja() );
                        }
                    }
                    else
                    {
                        // Any other element type is rejected; the block is left unchanged and the
                        // caller gets false.
                        result = false;
                    }
                }
            }
        }
        if ( result )
        {
            UpdateBounds();
            // Adding changes the text that ComputeStyle measures, so the cached style is
            // discarded.
            fontStyle = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Stores an element as a leading child, creating the list and setting hasLeading on first use,
    /// then widens the bounds.
    /// </summary>
    internal void AbsorbLeading( LayoutElement A_0 )
    {
        if ( leadingChildren == null )
        {
            leadingChildren = new ElementCollection();
        }
        hasLeading = true;

        if ( A_0 is ContainerElement )
        {
            leadingChildren.Add( A_0 );
        }
        else
        {
            // A nested block is flattened completely: its main, trailing and leading children all
            // become leading children here, so their original roles are not kept.
            StyledTextBlock block = A_0 as StyledTextBlock;
            if ( block != null )
            {
                for ( int i = 0; i < block.qlp(); i++ )
                {
                    leadingChildren.Add( block.__n5feceb66ffc86f38d952786c( i ) );
                }
                if ( block.hasTrailing )
                {
                    for ( int j = 0; j < block.trailingChildren.qlp(); j++ )
                    {
                        leadingChildren.Add( block.trailingChildren.__n5feceb66ffc86f38d952786c( j ) );
                    }
                }
                if ( block.hasLeading )
                {
                    for ( int k = 0; k < block.leadingChildren.qlp(); k++ )
                    {
                        leadingChildren.Add( block.leadingChildren.__n5feceb66ffc86f38d952786c( k ) );
                    }
                }
            }
            else
            {
                // Anything that is neither a ContainerElement nor a StyledTextBlock, a TextElement
                // for example, throws an InvalidOperationException.
                throw new InvalidOperationException();
            }
        }

        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AbsorbLeading for the trailing list; a nested block's main, trailing and leading
    /// children all become trailing children.
    /// </summary>
    internal void AbsorbTrailing( LayoutElement A_0 )
    {
        if ( trailingChildren == null )
        {
            trailingChildren = new ElementCollection();
        }
        hasTrailing = true;

        if ( A_0 is ContainerElement )
        {
            trailingChildren.Add( A_0 );
        }
        else
        {
            StyledTextBlock block = A_0 as StyledTextBlock;
            if ( block != null )
            {
                for ( int i = 0; i < block.qlp(); i++ )
                {
                    trailingChildren.Add( block.__n5feceb66ffc86f38d952786c( i ) );
                }
                if ( block.hasTrailing )
                {
                    for ( int j = 0; j < block.trailingChildren.qlp(); j++ )
                    {
                        trailingChildren.Add( block.trailingChildren.__n5feceb66ffc86f38d952786c( j ) );
                    }
                }
                if ( block.hasLeading )
                {
                    for ( int k = 0; k < block.leadingChildren.qlp(); k++ )
                    {
                        trailingChildren.Add( block.leadingChildren.__n5feceb66ffc86f38d952786c( k ) );
                    }
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        UpdateBounds();
    }

    /// <summary>
    /// Starts from the base rectangle of the main children, then grows it to take in the side
    /// lists.
    /// </summary>
    private void UpdateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        bounds = hgw.afyg();

        // Leading children can raise the top edge and widen left or right, but never lower the
        // bottom. For example, with Top 10 and a leading child at Top 4, Height grows by 6 and Y
        // becomes 4.
        if ( hasLeading )
        {
            for ( int j = 0; j < leadingChildren.qlp(); j++ )
            {
                RectangleF location2_ = leadingChildren.__n5feceb66ffc86f38d952786c( j ).Bounds;
                if ( bounds.Top > location2_.Top )
                {
                    bounds.Height += bounds.Top - location2_.Top;
                    bounds.Y = location2_.Y;
                }
                if ( bounds.Left > location2_.Left )
                {
                    bounds.Width += bounds.Left - location2_.Left;
                    bounds.X = location2_.X;
                }
                if ( bounds.Right < location2_.Right )
                {
                    bounds.Width += location2_.Right - bounds.Right;
                }
            }
        }

        // Trailing children can lower the bottom edge and widen left or right, but never raise the
        // top. For example, with Bottom 20 and a trailing child ending at 26, Height grows by 6.
        if ( hasTrailing )
        {
            for ( int i = 0; i < trailingChildren.qlp(); i++ )
            {
                RectangleF location_ = trailingChildren.__n5feceb66ffc86f38d952786c( i ).Bounds;
                if ( bounds.Bottom < location_.Bottom )
                {
                    bounds.Height += location_.Bottom - bounds.Bottom;
                }
                if ( bounds.Left > location_.Left )
                {
                    bounds.Width += bounds.Left - location_.Left;
                    bounds.X = location_.X;
                }
                if ( bounds.Right < location_.Right )
                {
                    bounds.Width += location_.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of main children carrying each of the Regular, Bold and Italic bits,
    /// turns the sums into shares of the total length, and sets each bit whose share passes
    /// scriptSizeRatio.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int num = 0;
        int num2 = 0;
        // An element carrying several bits counts toward each of them, so the three shares can add
        // up to more than 1.
        while ( num2 < qlp() )
        {
            if ( (__n5feceb66ffc86f38d952786c( num2 ).Style & FontStyle.Regular) == FontStyle.Regular )
            {
                array[0] += __n5feceb66ffc86f38d952786c( num2 ).Text.Length;
            }
            if ( (__n5feceb66ffc86f38d952786c( num2 ).Style & FontStyle.Bold) == FontStyle.Bold )
            {
                array[1] += __n5feceb66ffc86f38d952786c( num2 ).Text.Length;
            }
            if ( (__n5feceb66ffc86f38d952786c( num2 ).Style & FontStyle.Italic) == FontStyle.Italic )
            {
                array[2] += __n5feceb66ffc86f38d952786c( num2 ).Text.Length;
            }
            num += __n5feceb66ffc86f38d952786c( num2 ).Text.Length;
            num2++;
        }
        for ( int j = 0; j < 3; j++ )
        {
            array[j] /= num;
        }
        bool flag = false;
        for ( int k = 0; k < 3; k++ )
        {
            // Example: 10 characters with 8 bold gives a Bold share of 0.8, which passes 0.7, so
            // Bold is set. If no share passes, the style becomes Mixed.
            if ( array[k] > scriptSizeRatio )
            {
                switch ( k )
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if ( !flag )
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Joins neighbouring script segments into merged runs and returns them in sorted order, with
    /// TextElements kept as separate entries between runs. If hhm() is true, an empty list is
    /// returned.
    /// </summary>
    internal ArrayList MergeSegments(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList arrayList = new ArrayList();
        if ( hhm() )
        {
            return arrayList;
        }

        // CollectSegments yields only ScriptSegment and TextElement items, already sorted by
        // segmentComparer.
        ArrayList items = CollectSegments( A_0 );
        StringBuilder stringBuilder = new StringBuilder( qlp() );
        ScriptSegment current = null;
        ScriptSegment previous = null;
        // num counts the characters of gap text inserted into the run being built and is added to
        // the segment's lsf() value when the run is flushed; num2 is passed by ref through every
        // lsd call and so is shared across the whole walk.
        int num = 0;
        float num2 = 0f;

        for ( int i = 0; i < items.Count; i++ )
        {
            ScriptSegment segment = items[i] as ScriptSegment;
            if ( segment == null )
            {
                TextElement textElement = items[i] as TextElement;
                if ( textElement != null )
                {
                    // A TextElement ends the run in progress: the pending segment gets the
                    // accumulated text, is added to the result, and the run state is cleared.
                    if ( current != null )
                    {
                        stringBuilder.Append( current.lsg() );
                        if ( A_1 == default( RecognitionMode ) )
                        {
                            StringBuilder stringBuilder2 = new StringBuilder();
                            RectangleF rectangleF = textElement.Bounds;
                            // The gap to the text element's right edge, divided by current.lsq(),
                            // decides how many spaces are padded in. Example: 2.7 gives floor 2,
                            // and the fraction 0.7 passes 0.6, so 3 spaces are added; 2.3 gives 2
                            // spaces; 0.5 gives none.
                            double num4 = ( rectangleF.Right - current.lsn().Right ) / current.lsq();
                            if ( num4 > 0.6000000238418579 )
                            {
                                int whole = ( int )Math.Floor( num4 );
                                int count = num4 - whole > 0.6000000238418579 ? whole + 1 : whole;
                                for ( int j = 0; j < count; j++ )
                                {
                                    stringBuilder2.Append( ' ' );
                                }
                            }
                            stringBuilder.Append( stringBuilder2.ToString() );
                        }
                        current.lsd( stringBuilder.ToString() );
                        current.lsd( current.lsf() + num );
                        if ( current.lsj() != SuperscriptStateEnum.Regular )
                        {
                            current.lsd( segment.lse() );
                        }
                        arrayList.Add( current );
                    }
                    previous = null;
                    current = null;
                    arrayList.Add( textElement );
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            else
            {
                // Only the first sorted item receives the text returned by lsd(A_2, A_3, ...),
                // placed in front of its own text.
                if ( i == 0 )
                {
                    string leadingText = segment.lsd( A_2, A_3, ref num2 );
                    if ( leadingText.Length > 0 )
                    {
                        segment.lsd( leadingText + segment.lsg() );
                    }
                }
                if ( current != null )
                {
                    stringBuilder.Append( current.lsg() );
                    // Gap text is measured from the right edge of the previous segment, lsi() plus
                    // lsp().Width, to this segment.
                    string text = segment.lsd( current.lsi() + current.lsp().Width, A_3, ref num2 );
                    num += text.Length;
                    if ( text.Length > 0 )
                    {
                        stringBuilder.Append( text );
                    }
                    // When segment.lsd(current) is false, the run ends at current. Otherwise
                    // current's text stays in the builder and is carried into the next segment's
                    // run.
                    if ( !segment.lsd( ( object )current ) )
                    {
                        current.lsd( stringBuilder.ToString() );
                        current.lsd( current.lsf() + num );
                        stringBuilder.Length = 0;
                        num = 0;
                        if ( current.lsj() != SuperscriptStateEnum.Regular )
                        {
                            current.lsd( segment.lse() );
                        }
                        arrayList.Add( current );
                    }
                }
            }

            // previous always trails current by one segment, so the final flush can measure the
            // gap between the last two.
            if ( current != null )
            {
                previous = current;
            }
            current = segment;
        }

        // Flushes the last segment. Text still held in the builder is placed in front of the
        // segment's own text, together with the gap text from previous.
        if ( current != null )
        {
            if ( stringBuilder.Length != 0 && previous != null )
            {
                string tail = previous.lsd( current.lsi() + current.lsp().Width, A_3, ref num2 );
                if ( tail == "" )
                {
                    num++;
                }
                current.lsd( current.lsf() + num );
                current.lsd( stringBuilder.ToString() + tail + current.lsg() );
            }
            arrayList.Add( current );
        }

        return arrayList;
    }

    /// <summary>
    /// Wraps leading containers as Superscript, trailing containers as Subscript and main
    /// containers as Regular segments. Main TextElements are kept as they are, and non-container
    /// side children are dropped. The whole list is then sorted.
    /// </summary>
    private ArrayList CollectSegments(bool A_0)
    {
        ArrayList arrayList = new ArrayList();
        if ( hasLeading )
        {
            foreach ( object obj in leadingChildren )
            {
                ContainerElement container = ( ( ElementWrapper )obj ).jja() as ContainerElement;
                if ( container != null ) 
                    arrayList.Add( new ScriptSegment( container, A_0, SuperscriptStateEnum.Superscript ) );
            }
        }
        if ( hasTrailing )
        {
            foreach ( object obj2 in trailingChildren )
            {
                ContainerElement container2 = ( ( ElementWrapper )obj2 ).jja() as ContainerElement;
                if ( container2 != null ) 
                    arrayList.Add( new ScriptSegment( container2, A_0, SuperscriptStateEnum.Subscript ) );
            }
        }
        foreach ( object obj3 in this )
        {
            ElementWrapper wrapper = ( ElementWrapper )obj3;
            ContainerElement container3 = wrapper.jja() as ContainerElement;
            if ( container3 != null )
            {
                arrayList.Add( new ScriptSegment( container3, A_0, SuperscriptStateEnum.Regular ) );
            }
            else
            {
                TextElement textElement = wrapper.jja() as TextElement;
                if ( textElement != null )
                {
                    arrayList.Add( textElement );
                }
            }
        }
        arrayList.Sort( segmentComparer );
        return arrayList;
    }

    /// <summary>
    /// Returns a new list holding the trailing wrappers followed by the leading wrappers. Main
    /// children are not included, and the list is empty when neither side list exists.
    /// </summary>
    internal ElementWrapperList Wrappers
    {
        get
        {
            ElementWrapperList wrapperList = new ElementWrapperList();
            if ( hasTrailing )
            {
                foreach ( object obj2 in trailingChildren )
                {
                    wrapperList.Add( ( ElementWrapper )obj2 );
                }
            }
            if ( hasLeading )
            {
                foreach ( object obj in leadingChildren )
                {
                    wrapperList.Add( ( ElementWrapper )obj );
                }
            }
            return wrapperList;
        }
    }

    internal override string Text
    {
        get
        {
            string result;
            // With side children present, the main, trailing and leading elements are gathered
            // together, passed through ElementListHelper.wpb, and their texts are concatenated and
            // ended with a newline. A block with no side children returns base.Text unchanged.
            if ( hasTrailing || hasLeading )
            {
                ArrayList arrayList = new ArrayList();
                for ( int i = 0; i < qlp(); i++ )
                {
                    arrayList.Add( __n5feceb66ffc86f38d952786c( i ) );
                }
                if ( hasTrailing )
                {
                    for ( int k = 0; k < trailingChildren.qlp(); k++ )
                    {
                        arrayList.Add( trailingChildren.__n5feceb66ffc86f38d952786c( k ) );
                    }
                }
                if ( hasLeading )
                {
                    for ( int j = 0; j < leadingChildren.qlp(); j++ )
                    {
                        arrayList.Add( leadingChildren.__n5feceb66ffc86f38d952786c( j ) );
                    }
                }
                ElementListHelper.wpb( arrayList );
                StringBuilder stringBuilder = new StringBuilder();
                for ( int l = 0; l < arrayList.Count; l++ )
                {
                    stringBuilder.Append( ( ( LayoutElement )arrayList[l]).Text );
                }
                stringBuilder.Append( "\n" );
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text;
            }
            return result;
        }
    }

    internal RectangleF ContentBounds
    {
        get
        {
            // Unlike Bounds, which returns the cached rectangle, this delegates to qln() on every
            // call.
            return qln();
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // Computed only on first read after construction or an Add. AbsorbLeading and
            // AbsorbTrailing do not reset it, since ComputeStyle measures only the main children.
            if ( fontStyle == FontStyle.Undefined )
            {
                ComputeStyle();
            }
            return fontStyle;
        }
    }

    internal override PointF Location
    {
        get
        {
            PointF result;
            // Uses the main children's location when there are any, else the first trailing
            // child's, else the first leading child's. A block with none of these throws
            // InvalidOperationException.
            if ( qlp() != 0 )
            {
                result = base.Location;
            }
            else if ( hasTrailing )
            {
                result = trailingChildren.__n5feceb66ffc86f38d952786c( 0 ).Location;
            }
            else if ( hasLeading )
            {
                result = leadingChildren.__n5feceb66ffc86f38d952786c( 0 ).Location;
            }
            else
            {
                qlp();
                throw new InvalidOperationException();
            }
            return result;
        }
        set
        {
            // The offset is taken from the main children's location, and the same offset moves all
            // three lists. The cached bounds are shifted by that offset rather than rebuilt.
            PointF offset = new PointF( value.X - base.Location.X, value.Y - base.Location.Y );
            qlm( offset );
            if ( hasTrailing )
            {
                trailingChildren.qlm( offset );
            }
            if ( hasLeading )
            {
                leadingChildren.qlm( offset );
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasTrailing
    {
        get
        {
            return hasTrailing;
        }
    }

    internal bool HasLeading
    {
        get
        {
            return hasLeading;
        }
    }

    static StyledTextBlock()
    {
        scriptSizeRatio = 0.7f;
        // One comparer from ScriptSegment.lsd() is shared by every CollectSegments call.
        segmentComparer = ScriptSegment.lsd();
    }
}
