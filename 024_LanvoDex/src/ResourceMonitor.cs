/*
 * Holds plain settable descriptive values and lazily derives metric values from the font context
 * passed to the constructor. Bounds, timing and refresh rate are built on first read under
 * double-checked locking, and a StyledFont context gets fixed defaults instead of querying
 * CreateElement. The two limits are read once from Origin() and cached, with double.MinValue
 * marking "not yet read". Snapshot values fall back to a diagram lookup on the context when the
 * base result is zero.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;

internal partial class ResourceMonitor : MonitorBase, IMetricsProvider
{
    public ResourceMonitor(FontBase3 font)
    {
        this.boundsLock = new object();
        this.timingLock = new object();
        // double.MinValue is the "not loaded" marker checked by GetLruLimit and GetSecondaryLimit;
        // if Origin() itself yields double.MinValue, it is read again on every call.
        this.cachedLruLimit = double.MinValue;
        this.cachedSecondaryLimit = double.MinValue;
        this.context = font;
    }

    [SpecialName]
    public string GetName()
    {
        return this.name;
    }

    [SpecialName]
    public void SetName(string value)
    {
        this.name = value;
    }

    [SpecialName]
    public string GetAddress()
    {
        return this.address;
    }

    [SpecialName]
    public void SetAddress(string value)
    {
        this.address = value;
    }

    [SpecialName]
    public string GetLabel()
    {
        return this.label;
    }

    [SpecialName]
    public void SetLabel(string value)
    {
        this.label = value;
    }

    [SpecialName]
    public double GetTimeout()
    {
        return this.timeout;
    }

    [SpecialName]
    public void SetTimeout(double value)
    {
        this.timeout = value;
    }

    [SpecialName]
    public double GetInterval()
    {
        return this.interval;
    }

    [SpecialName]
    public void SetInterval(double value)
    {
        this.interval = value;
    }

    [SpecialName]
    public double GetThreshold()
    {
        return this.threshold;
    }

    [SpecialName]
    public void SetThreshold(double value)
    {
        this.threshold = value;
    }

    [SpecialName]
    public double GetRatio()
    {
        return this.ratio;
    }

    [SpecialName]
    public void SetRatio(double value)
    {
        this.ratio = value;
    }

    [SpecialName]
    public double GetLimit()
    {
        return this.limit;
    }

    [SpecialName]
    public void SetLimit(double value)
    {
        this.limit = value;
    }

    [SpecialName]
    public override double GetLruLimit()
    {
        // Only the first read goes to Origin(); later reads return the cached value, and no setter
        // resets it.
        if (this.cachedLruLimit == double.MinValue)
        {
            this.cachedLruLimit = this.Origin().lru;
        }
        return this.cachedLruLimit;
    }

    [SpecialName]
    public override double GetSecondaryLimit()
    {
        if (this.cachedSecondaryLimit == double.MinValue)
        {
            this.cachedSecondaryLimit = this.Origin().lrs;
        }
        return this.cachedSecondaryLimit;
    }

    [SpecialName]
    public double GetOffset()
    {
        return this.offset;
    }

    [SpecialName]
    public void SetOffset(double value)
    {
        this.offset = value;
    }

    [SpecialName]
    public double GetScale()
    {
        return this.scale;
    }

    [SpecialName]
    public void SetScale(double value)
    {
        this.scale = value;
    }

    [SpecialName]
    public override GlyphBounds GetBounds()
    {
        // The unlocked check skips locking once bounds exist, and the second check inside the lock
        // stops two threads that both saw null from each building its own GlyphBounds.
        if (this.bounds == null)
        {
            lock (this.boundsLock)
            {
                if (this.bounds == null)
                {
                    if (this.context is StyledFont)
                    {
                        this.bounds = new GlyphBounds();
                    }
                    else
                    {
                        // Components 0 to 3 of rer() become the four GlyphBounds arguments in that
                        // order, with CreateElement() called again for each one.
                        this.bounds = new GlyphBounds(this.context.CreateElement().ahay().rer()[0], this.context.CreateElement().ahay().rer()[1], this.context.CreateElement().ahay().rer()[2], this.context.CreateElement().ahay().rer()[3]);
                    }
                }
            }
        }
        return this.bounds;
    }

    [SpecialName]
    public override void SetBounds(GlyphBounds value)
    {
        // Assigns without taking boundsLock; assigning null makes the next GetBounds rebuild from
        // the context.
        this.bounds = value;
    }

    [SpecialName]
    public override GraphicsState3 GetTiming()
    {
        if (this.timing == null)
        {
            lock (this.timingLock)
            {
                if (this.timing == null)
                {
                    if (this.context is StyledFont)
                    {
                        this.timing = new GraphicsState3();
                    }
                    else
                    {
                        // Built from the whole amtj() result, while GetRefreshRate uses only its
                        // first entry.
                        this.timing = new GraphicsState3(this.context.CreateElement().ahax().amtj());
                    }
                }
            }
        }
        return this.timing;
    }

    [SpecialName]
    public override void SetTiming(GraphicsState3 value)
    {
        this.timing = value;
    }

    [SpecialName]
    public override uint GetRefreshRate()
    {
        // Zero means "not computed"; this path locks on boundsLock, not timingLock.
        if (this.refreshRate == 0u)
        {
            lock (this.boundsLock)
            {
                if (this.refreshRate == 0u)
                {
                    if (this.context is StyledFont)
                    {
                        this.refreshRate = 1000u;
                    }
                    else
                    {
                        // Takes the reciprocal of the first amtj() entry and truncates it to uint;
                        // for example 0.001 gives 1000, matching the StyledFont default, and 0.3
                        // gives 3.33, stored as 3. A result of 0 leaves the value unset, so it is
                        // recomputed on the next call.
                        this.refreshRate = (uint)(1.0 / this.context.CreateElement().ahax().amtj()[0]);
                    }
                }
            }
        }
        return this.refreshRate;
    }

    [SpecialName]
    public override void SetRefreshRate(uint value)
    {
        // Setting 0 makes the next GetRefreshRate compute the value again.
        this.refreshRate = value;
    }

    public override int GetObservedHashCode(FontFace2 face)
    {
        // A CharCode face hashes by its uis() value, so two CharCode faces with equal uis()
        // results get the same hash; any other face uses its own hash.
        CharCode charCode = face as CharCode;
        if (charCode != null)
        {
            return charCode.uis().GetHashCode();
        }
        return face.GetHashCode();
    }

    public override double ComputeSnapshotValue(FontFace2 face)
    {
        double num = base.ComputeSnapshotValue(face);
        // Only an exact 0.0 from the base triggers the fallback; with a StyledFont context or no
        // diagram found, 0.0 is returned.
        if (num == 0.0)
        {
            if (!(this.context is StyledFont))
            {
                Diagram diagram = this.context.FindDiagram(face);
                if (diagram != null)
                {
                    return diagram.ujp();
                }
            }
        }
        return num;
    }
}
