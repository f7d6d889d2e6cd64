/*
 * Holds three encoder settings: a quality that starts at 75, a restart interval that starts at 0,
 * and a progressive flag that starts false. The copy constructor, Equals and GetHashCode all use
 * exactly these three fields, so two instances with the same settings are equal and hash alike.
 * The getter and setter pairs read and write the fields directly, with no range checks.
 */
#region

using System;
using LanvoDex.Actions;

#endregion

internal class EncoderOptions
{
    private int quality = 75;

    private int restartInterval;
    private bool progressive;

    public EncoderOptions()
    {
    }

    internal EncoderOptions(EncoderOptions A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        quality = A_0.quality;
        restartInterval = A_0.restartInterval;
        progressive = A_0.progressive;
    }

    public override bool Equals(object A_0)
    {
        EncoderOptions other = A_0 as EncoderOptions;
        if (other == null)
        {
            return false;
        }
        if (quality != other.quality)
        {
            return false;
        }
        if (restartInterval != other.restartInterval)
        {
            return false;
        }
        return progressive == other.progressive;
    }

    public override int GetHashCode()
    {
        // Bits from different fields can cancel each other. For example, quality 75, interval 2
        // and progressive true give 75 ^ 512 ^ 1 = 586.
        return quality ^ (restartInterval << 8) ^ (progressive ? 1 : 0);
    }

    public int Quality()
    {
        return quality;
    }

    public void Quality(int A_0)
    {
        quality = A_0;
    }

    public int RestartInterval()
    {
        return restartInterval;
    }

    public void RestartInterval(int A_0)
    {
        restartInterval = A_0;
    }

    public bool Progressive()
    {
        return progressive;
    }

    public void Progressive(bool A_0)
    {
        progressive = A_0;
    }
}
