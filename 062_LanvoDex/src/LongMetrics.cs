/*
 * Holds four long values and moves them as four 32-bit values through the TrueTypePdfFont helpers,
 * in the order delta, beta, gamma, alpha for both reading and writing.
 */
using System.IO;

internal class LongMetrics : TableRecord
{
    private long alpha;

    private long beta;

    private long gamma;

    private long delta;

    internal long GetAlpha()
    {
        return this.alpha;
    }

    internal void SetAlpha(long A_0)
    {
        this.alpha = A_0;
    }

    internal long GetBeta()
    {
        return this.beta;
    }

    internal void SetBeta(long A_0)
    {
        this.beta = A_0;
    }

    internal long GetGamma()
    {
        return this.gamma;
    }

    internal void SetGamma(long A_0)
    {
        this.gamma = A_0;
    }

    internal long GetDelta()
    {
        return this.delta;
    }

    internal void SetDelta(long A_0)
    {
        this.delta = A_0;
    }

    protected override void Read(BinaryReader A_0)
    {
        // The stream order differs from the declaration order, and Write repeats it; changing the
        // order in one method but not the other would swap fields on a round trip.
        this.SetDelta(TrueTypePdfFont.ReadUInt32(A_0));
        this.SetBeta(TrueTypePdfFont.ReadUInt32(A_0));
        this.SetGamma(TrueTypePdfFont.ReadUInt32(A_0));
        this.SetAlpha(TrueTypePdfFont.ReadUInt32(A_0));
    }

    protected override void Write(BinaryWriter A_0)
    {
        // The values are held as long but go out through WriteUInt32, the same helper width that
        // Read uses.
        TrueTypePdfFont.WriteUInt32(A_0, this.GetDelta());
        TrueTypePdfFont.WriteUInt32(A_0, this.GetBeta());
        TrueTypePdfFont.WriteUInt32(A_0, this.GetGamma());
        TrueTypePdfFont.WriteUInt32(A_0, this.GetAlpha());
    }
}
