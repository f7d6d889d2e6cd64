/*
 * Reads a grid of 0/1 cells from an image and copies them into a di. The first method steps across
 * the region in columns of width theta and rows of height ᜊ, and compares each sampled value with
 * image.ᜀ(). It keeps one list per row, then copies the 1 cells into the result. The second method
 * passes the region to a four-argument ᜀ overload, first starting at the smaller corner
 * coordinates, and retries from topLeft if that call throws or returns null.
 */
using System;
using System.Drawing;

internal partial class spr៑ {
    private di ᜂ(sprᤠ image, Point topLeft, Point bottomLeft, Point topRight) {
        Point start = topLeft;
        Point finish = new Point(topRight.X, bottomLeft.Y);

        int dy = finish.Y - start.Y;
        // If bottomLeft is not below topLeft, there are no rows to sample, so the method returns
        // null.
        if (dy <= 0)
        {
            return null;
        }

        float theta = ᜄ(image, topLeft, bottomLeft, topRight);
        if (theta <= 0f)
        {
            return null;
        }

        // Sampling starts half a column in, so each read lands mid-cell; for example, start.X 10
        // and theta 4.0 give xs 12.
        int xs = (int)(start.X + theta / 2f);
        int xm = finish.X;
        int count = (int)Math.Round((double)theta);

        int slant;
        // Theta 4.25 rounds to count 4 and gives slant (int)(1/0.25) = 4, while theta 3.75 gives
        // slant -4; a zero slant turns off all drift correction.
        if (Math.Abs(theta - count) <= 0.01f)
        {
            slant = 0;
        }
        else
        {
            slant = (int)(1f / (theta - count));
        }

        int ys = (int)(start.Y + ᜊ / 2f);
        int yfinal = finish.Y;
        int barheight = (int)ᜊ;
        int n = image.ᜀ();

        ia pos = new ia();

        int y = ys;
        while (y <= yfinal)
        {
            // When the row height is an even whole number (within 0.01), the vertical step
            // alternates between one less and one more than it.
            if (ᜊ % 2f <= 0.01f)
            {
                if (barheight - ᜊ >= -0.01f)
                {
                    barheight = (int)Math.Round(ᜊ) - 1;
                }
                else
                {
                    barheight = (int)Math.Round(ᜊ) + 1;
                }
            }

            int sinceShift = 0;
            int total = 0;

            sprᤸ thisrow = new sprᤸ();

            int x = xs;
            while (x <= xm)
            {
                int center = x;

                if (slant != 0)
                {
                    // For slant 4 and theta 4.25 the period is 18, so after every 18 cells x steps
                    // back by count and forward by shift.
                    int period = (int)(Math.Abs(slant) * theta) + 1;
                    int shift = total / period;
                    if (shift > 0 && total % period == 0)
                    {
                        x = x - count + shift;
                    }

                    center = x;

                    // Every |slant| cells, x moves one pixel: left for a positive slant and right
                    // for a negative one.
                    if (sinceShift == Math.Abs(slant))
                    {
                        sinceShift = 0;
                        if (slant > 0)
                        {
                            x = x - 1;
                        }
                        else
                        {
                            x = x + 1;
                        }
                    }
                }

                // A sample above the threshold n is stored as 0, and any other sample as 1.
                if (image.ᜀ(center, y) > n)
                {
                    thisrow.Add(0);
                }
                else
                {
                    thisrow.Add(1);
                }

                sinceShift++;
                total++;
                x += count;
            }

            pos.Add(thisrow);
            y += barheight;
        }

        if (pos.Count == 0)
        {
            return null;
        }

        // One empty row is enough to make the whole read return null.
        foreach (sprᤸ row in pos)
        {
            if (row.Count == 0)
            {
                return null;
            }
        }

        // The width comes from the first row only, but the inner loop reads each row's own length.
        di final = new di(pos.ᜀ(0).Count, pos.Count);
        for (int yy = 0; yy < pos.Count; yy++)
        {
            for (int xx = 0; xx < pos.ᜀ(yy).ᜄ(); xx++)
            {
                if (pos.ᜀ(yy).ᜀ(xx) == 1)
                {
                    final.ᜀ(yy, xx);
                }
            }
        }
        return final;
    }

    private di ᜁ(sprᤠ image, Point topLeft, Point bottomLeft, Point topRight) {
            di final = null;
            float theta = ᜄ(image, topLeft, bottomLeft, topRight);
            if (theta <= 0f)
            {
                // A non-positive theta throws here, whereas the first method returns null for it.
                throw new Exception();
            }

            try
            {
                // The start takes the smaller X of the two left corners and the smaller Y of the
                // two top corners.
                Point start = new Point(topLeft.X < bottomLeft.X ? topLeft.X : bottomLeft.X, topLeft.Y < topRight.Y ? topLeft.Y : topRight.Y);
                Point finish = new Point(topRight.X, bottomLeft.Y);
                final = ᜀ(image, start, finish, theta);
            }
            catch { }

            // A null result, or an exception swallowed above, triggers a second attempt starting
            // exactly at topLeft.
            if (final == null)
            {
                final = ᜀ(image, topLeft, new Point(topRight.X, bottomLeft.Y), theta);
            }

            return final;
    }
}
