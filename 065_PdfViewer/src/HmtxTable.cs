/*
 * Reads horizontal metrics using counts from the Hhea and Maxp tables, which must be loaded first.
 */
using System;

internal class HmtxTable : FontTable
{
    public const string HmtxTag = "hmtx";

    public LongHorMetric[] HMetrics;

    public short[] LeftSideBearings;

    public void Read()
    {
        try
        {
            HheaTable hhea = FontFile.Hhea;
            MaxpTable maxp = FontFile.Maxp;
            if (hhea == null || maxp == null)
            {
                // Returning here leaves HMetrics and LeftSideBearings null.
                return;
            }
            int numberOfHMetrics = hhea.NumberOfHMetrics;
            // Glyphs past the metric count carry only a side bearing: 100 glyphs with 80 metrics
            // gives 20 bearings, and zero or less leaves LeftSideBearings null.
            int num = maxp.NumGlyphs - numberOfHMetrics;
            this.HMetrics = new LongHorMetric[numberOfHMetrics];
            for (int j = 0; j < numberOfHMetrics; j++)
            {
                this.HMetrics[j] = new LongHorMetric(FontFile);
            }
            if (num > 0)
            {
                this.LeftSideBearings = new short[num];
                for (int i = 0; i < num; i++)
                {
                    this.LeftSideBearings[i] = FontFile.ReadFWord();
                }
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
