/*
 * Generates seeded two-dimensional gradient noise and sums it over octaves, and also holds two
 * small collection and action classes. FillGradients must run first, because it fills the shared
 * static lattice and gradient tables from a pseudo-random sequence. SampleNoise reads those tables
 * to interpolate one octave at a point. FractalNoise calls SampleNoise once per octave at doubling
 * frequency and can wrap lattice indices so the result tiles. ItemCountView reports a count from a
 * nested collection, and AnnotationElement builds two child actions and routes their messages into
 * its StateManager.
 */
using System;

internal class SeedNoiseTable
{
    /// <summary>
    /// TableSize must stay a power of two and TableMask must stay TableSize minus one, because
    /// indices are wrapped with a bitwise AND rather than a modulo.
    /// </summary>
    private static int TableSize;
    private static int TableMask;
    /// <summary>
    /// Adding this to coordinates makes the int cast act like floor for inputs above -4096, and
    /// since it is a multiple of 256 it vanishes after masking.
    /// </summary>
    private static int PerlinOffset;
    private static int[] Lattice;
    private static double[,,] Gradients;
    private static int Modulus;
    private static int Multiplier;
    private static int Quotient;
    private static int Remainder;

    /// <summary>
    /// Maps any seed into 1..Modulus-1: zero becomes 1, -5 becomes -(-5)+1 = 6, and int.MaxValue is
    /// clamped to Modulus-1.
    /// </summary>
    public static int WrapIndex(int seed)
    {
        if (seed <= 0)
        {
            seed = -(seed % (Modulus - 1)) + 1;
        }

        if (seed > Modulus - 1)
        {
            seed = Modulus - 1;
        }

        return seed;
    }

    public static int NextRandom(int seed)
    {
        // A non-positive result is shifted up by Modulus before it is returned as the next seed.
        int result = Multiplier * seed % Quotient - Remainder * seed / Quotient;
        if (result <= 0)
        {
            result += Modulus;
        }

        return result;
    }

    public static void FillGradients(int seed)
    {
        seed = WrapIndex(seed);
        int index = 0;
        for (int channel = 0; channel < 4; channel++)
        {
            for (index = 0; index < TableSize; index++)
            {
                // Lattice is reset to the identity on every channel pass, so only the last pass's
                // identity reaches the shuffle below.
                Lattice[index] = index;
                for (int axis = 0; axis < 2; axis++)
                {
                    seed = NextRandom(seed);
                    // Each component is seed % 512 minus 256, divided by 256, which puts it in
                    // [-1, 1); for example, 384 gives 0.5.
                    Gradients[channel, index, axis] = (double)(seed % (TableSize + TableSize) - TableSize) / (double)TableSize;
                }

                // The pair is divided by its length so every stored gradient has unit length.
                double length = Math.Sqrt(Gradients[channel, index, 0] * Gradients[channel, index, 0] + Gradients[channel, index, 1] * Gradients[channel, index, 1]);
                Gradients[channel, index, 0] /= length;
                Gradients[channel, index, 1] /= length;
            }
        }

        // The for loop exits with index equal to TableSize, so the shuffle walks from that slot
        // down to 0 and swaps each slot with one drawn from 0..255.
        while (index >= 0)
        {
            int swap = Lattice[index];
            seed = NextRandom(seed);
            int other = seed % TableSize;
            Lattice[index] = Lattice[other];
            Lattice[other] = swap;
            index--;
        }

        // Copies the first 258 entries into slots 256..513, so that Lattice[left + by] (at most
        // 510) and the gradient reads need no second mask.
        for (index = 0; index < TableSize + 2; index++)
        {
            Lattice[TableSize + index] = Lattice[index];
            for (int channel = 0; channel < 4; channel++)
            {
                for (int axis = 0; axis < 2; axis++)
                {
                    Gradients[channel, TableSize + index, axis] = Gradients[channel, index, axis];
                }
            }
        }
    }

    private static double SCurve(double value)
    {
        // This is the smoothstep 3t²−2t³, which is 0 at 0 and 1 at 1 with zero slope at both ends;
        // 0.5 maps to 0.5.
        return value * value * (3.0 - 2.0 * value);
    }

    public static double SampleNoise(int channel, double[] point, ref Rectangle4 tile)
    {
        // For the point (1.25, 0.5), t is 4097.25, so bx0 is 4097, rx0 is 0.25, and rx1 is -0.75,
        // the offset from the right corner.
        double t = point[0] + (double)PerlinOffset;
        int bx0 = (int)t;
        int bx1 = bx0 + 1;
        double rx0 = t - (double)(int)t;
        double rx1 = rx0 - 1.0;
        t = point[1] + (double)PerlinOffset;
        int by0 = (int)t;
        int by1 = by0 + 1;
        double ry0 = t - (double)(int)t;
        double ry1 = ry0 - 1.0;

        // When stitching, Left and Top hold the tile size in lattice cells and Right and Bottom
        // the first index past the tile; any index at or beyond that wraps back by one tile, so
        // opposite edges share gradients.
        if (tile.Left > 0)
        {
            if (bx0 >= tile.Right)
            {
                bx0 -= tile.Left;
            }

            if (bx1 >= tile.Right)
            {
                bx1 -= tile.Left;
            }

            if (by0 >= tile.Bottom)
            {
                by0 -= tile.Top;
            }

            if (by1 >= tile.Bottom)
            {
                by1 -= tile.Top;
            }
        }

        // Masking keeps every index in 0..255; for example, 4097 & 255 = 1.
        bx0 &= TableMask;
        bx1 &= TableMask;
        by0 &= TableMask;
        by1 &= TableMask;
        int left = Lattice[bx0];
        int right = Lattice[bx1];
        // The row index is added to the column's permuted value and looked up again, giving each
        // corner its own gradient slot.
        int b00 = Lattice[left + by0];
        int b10 = Lattice[right + by0];
        int b01 = Lattice[left + by1];
        int b11 = Lattice[right + by1];
        double sx = SCurve(rx0);
        double sy = SCurve(ry0);
        // Each corner contributes the dot product of its gradient with the point's offset from
        // that corner, and the results are blended along x with sx and then along y with sy.
        double u = rx0 * Gradients[channel, b00, 0] + ry0 * Gradients[channel, b00, 1];
        double v = rx1 * Gradients[channel, b10, 0] + ry0 * Gradients[channel, b10, 1];
        double lower = u + sx * (v - u);
        u = rx0 * Gradients[channel, b01, 0] + ry1 * Gradients[channel, b01, 1];
        v = rx1 * Gradients[channel, b11, 0] + ry1 * Gradients[channel, b11, 1];
        double upper = u + sx * (v - u);
        return lower + sy * (upper - lower);
    }

    public static double FractalNoise(int channel, ref double[] point, double baseFrequencyX, double baseFrequencyY, int octaves, bool fractalSum, bool stitchTiles, double tileX, double tileY, double tileWidth, double tileHeight)
    {
        Rectangle4 stitch = default(Rectangle4);
        if (stitchTiles)
        {
            // Snaps the frequency so that tileWidth times the frequency is a whole number,
            // choosing the nearer candidate by ratio. With width 100 and 0.053, the candidates are
            // 0.05 and 0.06, and 1.06 < 1.13 picks 0.05. A product below 1 makes the low candidate
            // 0, the ratio infinite, and the high candidate wins.
            if (baseFrequencyX != 0.0)
            {
                double lowFrequency = Math.Floor(tileWidth * baseFrequencyX) / tileWidth;
                double highFrequency = Math.Ceiling(tileWidth * baseFrequencyX) / tileWidth;
                if (baseFrequencyX / lowFrequency < highFrequency / baseFrequencyX)
                {
                    baseFrequencyX = lowFrequency;
                }
                else
                {
                    baseFrequencyX = highFrequency;
                }
            }

            if (baseFrequencyY != 0.0)
            {
                double lowFrequency = Math.Floor(tileHeight * baseFrequencyY) / tileHeight;
                double highFrequency = Math.Ceiling(tileHeight * baseFrequencyY) / tileHeight;
                if (baseFrequencyY / lowFrequency < highFrequency / baseFrequencyY)
                {
                    baseFrequencyY = lowFrequency;
                }
                else
                {
                    baseFrequencyY = highFrequency;
                }
            }

            // Tile size is rounded to whole cells, so 100 × 0.05 gives 5, and Right becomes
            // tileX·freq + 4096 + 5.
            stitch.Left = (int)(tileWidth * baseFrequencyX + 0.5);
            stitch.Right = (int)(tileX * baseFrequencyX + (double)PerlinOffset + (double)stitch.Left);
            stitch.Top = (int)(tileHeight * baseFrequencyY + 0.5);
            stitch.Bottom = (int)(tileY * baseFrequencyY + (double)PerlinOffset + (double)stitch.Top);
        }

        double sum = 0.0;
        double[] vector = new double[2];
        vector[0] = point[0] * baseFrequencyX;
        vector[1] = point[1] * baseFrequencyY;
        double ratio = 1.0;
        // Each octave doubles the frequency and halves the weight, and zero octaves return 0. With
        // fractalSum the signed values are added; otherwise their absolute values are added.
        for (int octave = 0; octave < octaves; octave++)
        {
            if (fractalSum)
            {
                sum += SampleNoise(channel, vector, ref stitch) / ratio;
            }
            else
            {
                sum += Math.Abs(SampleNoise(channel, vector, ref stitch)) / ratio;
            }

            vector[0] *= 2.0;
            vector[1] *= 2.0;
            ratio *= 2.0;
            if (stitch.Left > 0)
            {
                stitch.Left *= 2;
                // Since coordinates double, an edge at x+offset moves to 2x+offset, which equals
                // 2·Right − offset.
                stitch.Right = 2 * stitch.Right - PerlinOffset;
                stitch.Top *= 2;
                stitch.Bottom = 2 * stitch.Bottom - PerlinOffset;
            }
        }

        return sum;
    }

    static SeedNoiseTable()
    {
        TableSize = 256;
        TableMask = 255;
        PerlinOffset = 4096;
        // The arrays hold 2·256+2 = 514 entries so the duplicated tail fits.
        Lattice = new int[TableSize + TableSize + 2];
        Gradients = new double[4, TableSize + TableSize + 2, 2];
        Modulus = int.MaxValue;
        Multiplier = 16807;
        Quotient = 127773;
        Remainder = 2836;
    }
}

internal class ItemCountView : ItemCollection4
{
    internal ItemCountView(ParentContext context)
        : base(context)
    {
    }

    public override long GetItemCount()
    {
        // Returns 0 when the accessor yields null and otherwise the Count of the collection
        // reached through it; the accessor is called twice.
        if (adby.__n6f4b6612125fb3a0daecd279() == null)
        {
            return 0L;
        }

        return adby.__n6f4b6612125fb3a0daecd279().__n5feceb66ffc86f38d952786c().Count;
    }
}

internal class AnnotationElement : ActionNode, IObjectParser
{
    private StateManager state;

    public AnnotationElement(ActionHost host, ActionNode parent)
        : base(host, parent)
    {
        int stringKey = 13;
        this.hqg(true);
        this.hpl = new byte[1][] { global::System.Text.Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("\0\0\0", stringKey)) };
        this.hpk = new byte[6][]
        {
            global::System.Text.Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("\0", stringKey)),
            global::System.Text.Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("\0", stringKey)),
            global::System.Text.Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("\0", stringKey)),
            global::System.Text.Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("\0", stringKey)),
            global::System.Text.Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("\0", stringKey)),
            global::System.Text.Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("\0", stringKey))
        };
        // HandleMessage casts the first child to Type1OutputFilter, so this registration order
        // must be kept.
        this.hpz(new ActionBase[2]
        {
            new Type1OutputFilter(host, this),
            new PdfObjectWriter(host, this)
        });
    }

    public StateManager State
    {
        get { return state; }
        set { state = value; }
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        // HandleMessage dereferences state, so this method or the State setter must run before any
        // message arrives; each call replaces the previous StateManager.
        state = new StateManager();
        base.hqe();
    }

    protected override void SetPageLevel(int level)
    {
        base.hpz(level);
    }

    public override void HandleMessage(object message)
    {
        PdfObjectWriter writer = message as PdfObjectWriter;
        // A writer message first calls hpz(false) on the first child and then hands the writer's
        // TokenWriter to the state chain; a filter message hands over the filter's Output, and any
        // other type is only forwarded.
        if (writer != null)
        {
            ((Type1OutputFilter)hpy()[0]).hpz(false);
            state.xhk().phm(writer.TokenWriter);
        }
        else
        {
            Type1OutputFilter filter = message as Type1OutputFilter;
            if (filter != null)
            {
                state.xhk().phm(filter.Output);
            }
        }

        // Every message, matched or not, is passed on to the base handler after local handling.
        base.__n5feceb66ffc86f38d952786c(message);
    }
}
