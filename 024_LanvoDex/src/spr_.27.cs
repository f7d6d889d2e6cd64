/*
 * Holds elements in one or more lists reached through coa and treats them as one flat sequence: ᜌ
 * sums the list counts, and ᜀ(int) walks the lists to find an index. Adding an spr᭭ moves its Y
 * onto col. col starts at the value com, which is set to -1, and takes its value from the first
 * spr᭭ added. Every constructor resets col to com first, so alignment starts fresh for each
 * instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

[DefaultMember("Item")]
internal class sprᤤ : sprᬽ
{
    internal sprᤤ()
    {
        col = com;
    }

    internal sprᤤ(ArrayList items)
    {
        col = com;
        coa.ᜀ(items);
    }

    /// <summary>
    /// Copying another sprᤤ adds its elements one at a time through ᜀ, so each spr᭭ is aligned to
    /// this instance's line. Any other element is added as it is.
    /// </summary>
    internal sprᤤ(sprὬ element)
    {
        col = com;
        sprᤤ other = element as sprᤤ;
        if (other != null)
        {
            for (int i = 0; i < other.ᜌ(); i++)
            {
                ᜀ(other.ᜀ(i));
            }
            return;
        }
        ᜀ(element);
    }

    internal sprᦘ ᜁ(int index)
    {
        return new sprᦘ(0, index, coa);
    }

    internal override bool ᜀ(sprὬ element)
    {
        spr᭭ segment = element as spr᭭;
        if (segment != null)
        {
            AlignToLine(segment);
        }
        return base.ᜀ(element);
    }

    private void AlignToLine(spr᭭ segment)
    {
        // While col still equals com, the first segment's Y becomes the line. Later segments keep
        // their X and move to that Y, for example col 12 turns (5, 30) into (5, 12).
        if (col != com)
        {
            PointF location = segment.ᜂ();
            if (location.Y != col)
            {
                segment.ᜀ(new PointF(location.X, col));
            }
        }
        else
        {
            col = segment.ᜂ().Y;
        }
    }

    /// <summary>
    /// Shifts each element by offset, reading and writing it through its flat index.
    /// </summary>
    internal void ᜁ(PointF offset)
    {
        for (int i = 0; i < ᜌ(); i++)
        {
            PointF location = ᜀ(i).ᜂ();
            ᜀ(i).ᜀ(new PointF(location.X + offset.X, location.Y + offset.Y));
        }
    }

    /// <summary>
    /// Averages 2n-1 terms: each element's ᜅ plus sprᴱ.eyk for each adjacent pair. Three elements
    /// give five terms divided by 5, and no elements give 0.
    /// </summary>
    internal override float ᜅ()
    {
        if (ᜌ() <= 0)
        {
            return 0f;
        }
        float total = ᜀ(ᜌ() - 1).ᜅ();
        for (int i = 0; i < ᜌ() - 1; i++)
        {
            total += (float)sprᴱ.eyk(ᜀ(i), ᜀ(i + 1));
            total += ᜀ(i).ᜅ();
        }
        return total / (float)(2 * ᜌ() - 1);
    }

    /// <summary>
    /// When con() is 1, only the first list is indexed, and below 1 the call throws. Otherwise
    /// index 5 over lists of 3 and 4 items becomes item 2 of the second list, and an index past the
    /// end throws.
    /// </summary>
    internal new sprὬ ᜀ(int index)
    {
        if (con() == 1)
        {
            if (index < 0 || index >= coa.ᜀ(0).Count)
            {
                throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DRendermode.b("௛届ஞภ", 6));
            }
            return (sprὬ)coa.ᜀ(0)[index];
        }
        if (con() <= 1)
        {
            throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DRendermode.b("௛届ஞภ", 6));
        }
        int list = 0;
        while (list < coa.ᜋ())
        {
            if (index < 0)
            {
                throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DRendermode.b("௛届ஞภ", 6));
            }
            if (index < coa.ᜀ(list).Count)
            {
                return (sprὬ)coa.ᜀ(list)[index];
            }
            index -= coa.ᜀ(list).Count;
            list++;
        }
        throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DRendermode.b("௛届ஞภ", 6));
    }

    /// <summary>
    /// Adds up ᜉ of ᜇ() for each sprᦘ the enumerator yields, then disposes the enumerator if it is
    /// IDisposable.
    /// </summary>
    internal override float ᜉ()
    {
        float sum = 0f;
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprᦘ item = (sprᦘ)enumerator.Current;
                sum += item.ᜇ().ᜉ();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return sum;
    }

    internal int con()
    {
        return coi();
    }

    /// <summary>
    /// Taken from element 0, so this throws wherever ᜀ(int) throws.
    /// </summary>
    internal override PointF ᜂ()
    {
        return ᜀ(0).ᜂ();
    }

    internal override void ᜀ(PointF point)
    {
        base.ᜀ(point);
    }

    internal int ᜌ()
    {
        // A single list is counted directly, and several lists are summed.
        if (coa.ᜋ() != 1)
        {
            int count = 0;
            int i = 0;
            while (i < coa.ᜋ())
            {
                count += coa.ᜀ(i).Count;
                i++;
            }
            return count;
        }
        return coa.ᜀ(0).Count;
    }

    static sprᤤ()
    {
        com = -1f;
    }
}
