/*
 * Estimates a dominant line angle in a bitmap using a Hough transform limited to angles from -20
 * to +19.8 degrees in 0.2-degree steps. AveragePeakAngle drives the whole process. ScanEdges first
 * builds the sine/cosine tables and a fresh accumulator through InitializeTables, then lets each
 * dark pixel lying directly above a light one vote. FindPeaks then reads back the strongest cells.
 */
using System;
using System.Drawing;

internal class HoughLineDetector
{
    private Bitmap image;
    private double[] cosTable;
    private int distanceCount;
    private double distanceOffset;
    private int[] accumulator;
    private double[] sinTable;
    private int height;
    private int width;
    private double minAngle = -20.0;
    private double angleStep = 0.2;
    private double distanceStep = 1.0;
    private int angleCount = 200;
    /// <summary>
    /// Luminance cut-off. The constructor replaces it only with values 1 to 254, so passing 0 or
    /// 255 keeps 144.
    /// </summary>
    private int threshold = 144;

    internal HoughLineDetector(Bitmap bitmap, int darkThreshold)
    {
        this.image = bitmap;
        this.height = this.image.Height;
        this.width = this.image.Width;
        if ((darkThreshold > 0) && (darkThreshold < 0xff))
        {
            this.threshold = darkThreshold;
        }
    }

    private void ScanEdges()
    {
        int x = 0;
        int y = 0;
        // Only rows from a quarter to three quarters of the height are scanned, and each is
        // compared with the row below. For a height of 100 that means rows 25 to 75, checked
        // against rows 26 to 76.
        int top = this.height / 4;
        int bottom = (this.height * 3) / 4;
        this.InitializeTables();
        y = top;
        while (y <= bottom)
        {
            for (x = 1; x <= (this.width - 2); x++)
            {
                if (this.IsDark(x, y) && !this.IsDark(x, y + 1))
                {
                    this.Vote(x, y);
                }
            }
            y++;
        }
    }

    private void Vote(int x, int y)
    {
        int index = 0;
        double distance = 0.0;
        int cell = 0;
        for (index = 0; index <= (this.angleCount - 1); index++)
        {
            // Signed distance for this angle. For example, x=10, y=50 at index 100 (0 degrees)
            // gives 50.
            distance = (y * this.cosTable[index]) - (x * this.sinTable[index]);
            // Cells are laid out distance-major. With width 200, distance 50 maps to row 250 and
            // cell 250*200+100 = 50100.
            cell = (this.ToDistanceIndex(distance) * this.angleCount) + index;
            // A vote whose cell falls outside the accumulator is silently dropped.
            try
            {
                this.accumulator[cell]++;
            }
            catch (Exception)
            {
            }
        }
    }

    private int ToDistanceIndex(double distance)
    {
        // Convert.ToInt32 rounds to the nearest integer, with ties going to even. Subtracting the
        // negative offset shifts every distance up by the image width.
        return Convert.ToInt32((double)(distance - this.distanceOffset));
    }

    private double GetAngle(int angleIndex)
    {
        return (this.minAngle + (angleIndex * this.angleStep));
    }

    internal double AveragePeakAngle()
    {
        Peak[] peaks = null;
        int index = 0;
        double sum = 0.0;
        int count = 0;
        this.ScanEdges();
        peaks = this.FindPeaks(20);
        // Averages exactly 20 angles without weighting. Slots that FindPeaks never filled keep
        // Index 0 and so report -20 degrees.
        for (index = 0; index <= 0x13; index++)
        {
            sum += peaks[index].Angle;
            count++;
        }
        return (sum / ((double)count));
    }

    private Peak[] FindPeaks(int count)
    {
        Peak[] peaks = new Peak[count + 1];
        int index = 0;
        while (index <= (count - 1))
        {
            peaks[index] = new Peak();
            index++;
        }
        int distanceIndex = 0;
        int angleIndex = 0;
        for (index = 0; index <= (this.accumulator.Length - 1); index++)
        {
            // Only a count strictly above the weakest kept peak gets in, so among equal counts the
            // earliest cell wins. It overwrites the last slot and bubbles up, keeping the peaks in
            // descending vote order.
            if (this.accumulator[index] > peaks[count - 1].Votes)
            {
                peaks[count - 1].Votes = this.accumulator[index];
                peaks[count - 1].Index = index;
                for (int j = count - 1; (j > 0) && (peaks[j].Votes > peaks[j - 1].Votes); j--)
                {
                    Peak peak = peaks[j];
                    peaks[j] = peaks[j - 1];
                    peaks[j - 1] = peak;
                }
            }
        }
        for (index = 0; index <= (count - 1); index++)
        {
            // Decodes the flat index. For example, 50100 gives distance row 250 and angle index
            // 100, which is 0 degrees at distance 250 minus the width.
            distanceIndex = peaks[index].Index / this.angleCount;
            angleIndex = peaks[index].Index - (distanceIndex * this.angleCount);
            peaks[index].Angle = this.GetAngle(angleIndex);
            peaks[index].Distance = distanceIndex + this.distanceOffset;
        }
        return peaks;
    }

    private void InitializeTables()
    {
        int index = 0;
        double radians = 0.0;
        this.sinTable = new double[this.angleCount];
        this.cosTable = new double[this.angleCount];
        for (index = 0; index <= (this.angleCount - 1); index++)
        {
            radians = (this.GetAngle(index) * 3.1415926535897931) / 180.0;
            this.sinTable[index] = Math.Sin(radians);
            this.cosTable[index] = Math.Cos(radians);
        }
        // An offset of -width maps distance 0 to row width. The accumulator holds 2*(width+height)
        // rows, so a 200x100 image gets 600*200+1 cells.
        this.distanceOffset = -this.image.Width;
        this.distanceCount = (int)(2.0 * ((this.width + this.height) / this.distanceStep));
        this.accumulator = new int[(this.distanceCount * this.angleCount) + 1];
    }

    private bool IsDark(int x, int y)
    {
        double luminance = 0.0;
        int argb = this.image.GetPixel(x, y).ToArgb();
        // ToArgb puts blue in the low byte and red in bits 16-23, so the 0.299 weight applies to
        // blue and 0.114 to red.
        int first = argb & 0xff;
        int second = (argb >> 8) & 0xff;
        int third = (argb >> 0x10) & 0xff;
        luminance = ((first * 0.299) + (second * 0.587)) + (third * 0.114);
        return (luminance < this.threshold);
    }

    /// <summary>
    /// Describes one accumulator cell. Index is its flat position and Votes its count, while Angle
    /// and Distance are filled in from Index after the search.
    /// </summary>
    internal class Peak
    {
        public double Angle;
        public int Votes;
        public double Distance;
        public int Index;
    }
}
