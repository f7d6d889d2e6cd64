/*
 * Turns a number into text by stacking content parts greedily, largest wmj value first. It falls
 * back to qud().wma().qud for a negative number, for zero unless the smallest part has wmj zero,
 * and whenever a part would be needed more than three times.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal partial class GeneratedContent : ContentBase
{
    public GeneratedContent( ContentSource source ):base(source)
    {
    }

    public override string __n5feceb66ffc86f38d952786c( int number )
    {
        if ( number < 0 )
            return qud().wma().qud( number );

        qud().wmd().Sort( GeneratedContent.CompareDescending );

        // greedy like approach

        if ( number == 0 && qud().wmd()[qud().wmd().Count - 1].wmj() == 0 )
            return qud().wmd()[qud().wmd().Count - 1].wmk();

        if ( number == 0 )
            return qud().wma().qud( number );

        IEnumerator<ContentSource.ContentPart> enumerator
            = qud().wmd().GetEnumerator();

        StringBuilder sb = new StringBuilder();

        int remaining, repeat;

        remaining = number;

        // If the parts run out before remaining reaches zero, the text built so far is returned.
        while ( remaining > 0 )
        {
            if ( !enumerator.MoveNext() )
                break;

            // With wmj values 10, 5 and 1, the number 27 gives two 10 parts, one 5 and two 1s; 40
            // would need four 10s, so it falls back.
            if ( ( repeat = remaining / enumerator.Current.wmj() ) > 3 )
                return qud().wma().qud( number );

            while ( repeat > 0 )
            {
                sb.Append( enumerator.Current.wmk() );

                remaining -= enumerator.Current.wmj();

                repeat--;
            }

        }

        return sb.ToString();

    }

    private static int CompareDescending( ContentSource.ContentPart first, ContentSource.ContentPart second )
    {
        return first.wmj().CompareTo( second.wmj() ) * -1;
    }

}
