using System;
using System.Collections;


using System.Drawing;

using System.Drawing.Design;

using System.Drawing.Drawing2D;





using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;

using System.Security.Permissions;

using System.Security.Cryptography;


using System.Web;

using System.Windows.Forms;

using System.Windows.Forms.Design;


using System.Xml.Serialization;

using System.Resources;

using GaldeVik.BarcodeRecognition;

internal class sprᤷ
{
    public static void ᜀ(ArrayList groups, int width, int height)
    {
        foreach (sprᣙ group in groups)
        {
            ᜀ(group, width, height);
        }
    }

    public static void ᜁ(sprᣙ group, int width, int height)
    {
        // A group with no lines is left unchanged.
        if (group.ᜀ.Count < 1)
        {
            return;
        }

        spr᥈ leftBorder = new spr᥈(new Point(0, 0), new Point(0, height - 1));
        spr᥈ topBorder = new spr᥈(new Point(0, 0), new Point(width - 1, 0));
        // These sentinels are far outside any image, so the first real crossing always replaces
        // them. When a border is never crossed, the group keeps the values copied from the first
        // sorted line.
        PointF minLeft = new PointF(1E+09f, 1E+09f);
        PointF maxLeft = new PointF(-1E+09f, -1E+09f);
        PointF minTop = new PointF(1E+09f, 1E+09f);
        PointF maxTop = new PointF(-1E+09f, -1E+09f);

        foreach (ht line in group.ᜀ)
        {
            spr៣.ᜁ(line, ((sprᢔ)group).ᜀ, width, height);
            spr៣.ᜀ(line, ((sprᢔ)group).ᜀ, width, height);
        }

        // After sorting, the first line supplies defaults for all four outer edges before the
        // border scan overrides them.
        group.ᜀ.Sort();
        ((sprᢔ)group).ᜃ = ((sprᢔ)(ht)group.ᜀ[0]).ᜃ;
        ((sprᢔ)group).ᜁ = ((sprᢔ)(ht)group.ᜀ[0]).ᜁ;
        ((sprᢔ)group).ᜄ = ((sprᢔ)(ht)group.ᜀ[0]).ᜄ;
        ((sprᢔ)group).ᜂ = ((sprᢔ)(ht)group.ᜀ[0]).ᜂ;

        foreach (ht line in group.ᜀ)
        {
            PointF crossing;
            if (sprᣪ.ᜀ(((sprᢔ)line).ᜁ, leftBorder, out crossing) && crossing.Y < minLeft.Y)
            {
                minLeft = crossing;
                ((sprᢔ)group).ᜁ = ((sprᢔ)line).ᜁ;
            }
            if (sprᣪ.ᜀ(((sprᢔ)line).ᜂ, leftBorder, out crossing) && maxLeft.Y < crossing.Y)
            {
                maxLeft = crossing;
                ((sprᢔ)group).ᜂ = ((sprᢔ)line).ᜂ;
            }
            if (sprᣪ.ᜀ(((sprᢔ)line).ᜃ, topBorder, out crossing) && crossing.X < minTop.X)
            {
                minTop = crossing;
                ((sprᢔ)group).ᜃ = ((sprᢔ)line).ᜃ;
            }
            if (sprᣪ.ᜀ(((sprᢔ)line).ᜄ, topBorder, out crossing) && maxTop.X < crossing.X)
            {
                maxTop = crossing;
                ((sprᢔ)group).ᜄ = ((sprᢔ)line).ᜄ;
            }
        }

        sprᣪ.ᜀ(((sprᢔ)group).ᜁ, ((sprᢔ)group).ᜃ, out ((sprᢔ)group).ᜅ);
        sprᣪ.ᜀ(((sprᢔ)group).ᜁ, ((sprᢔ)group).ᜄ, out group.ᜆ);
        sprᣪ.ᜀ(((sprᢔ)group).ᜂ, ((sprᢔ)group).ᜃ, out group.ᜇ);
        sprᣪ.ᜀ(((sprᢔ)group).ᜂ, ((sprᢔ)group).ᜄ, out group.ᜈ);

        // Past 45 degrees the roles of the two extents swap, so ᜉ and ᜊ keep the same meaning
        // whichever way the lines run.
        if (Math.PI / 4.0 < Math.Abs(((sprᢔ)group).ᜀ))
        {
            group.ᜉ = sprᣪ.ᜀ(((sprᢔ)group).ᜅ, group.ᜇ);
            group.ᜊ = sprᣪ.ᜀ(((sprᢔ)group).ᜅ, group.ᜆ);
            return;
        }
        group.ᜉ = sprᣪ.ᜀ(((sprᢔ)group).ᜅ, group.ᜆ);
        group.ᜊ = sprᣪ.ᜀ(((sprᢔ)group).ᜅ, group.ᜇ);
    }

    public static void ᜀ(sprᣙ group, int width, int height)
    {
        int tolerance = 5;
        // This is π/12 rad, which is 15 degrees.
        double maxDeviation = 0.2617993877991494;
        ((sprᢔ)group).ᜀ = 0.0;
        group.ᜁ = 0.0;

        foreach (ht line in group.ᜀ)
        {
            double angle = 0.0;
            double weight = 0.0;
            // Each line folds into a running angle and weight, so the result depends on every line
            // in order and starts from zero.
            if (sprᣪ.ᜀ(line.ᜀ, ((sprᢔ)line).ᜉ, ((sprᢔ)group).ᜀ, group.ᜁ, Math.PI, out angle, out weight))
            {
                ((sprᢔ)group).ᜀ = angle;
                group.ᜁ = weight;
            }
        }

        // Refining needs at least two lines. With fewer, the group keeps the weighted estimate.
        if (group.ᜀ.Count < 2)
        {
            return;
        }

        spr᥈ leftBorder = new spr᥈(new Point(0, 0), new Point(0, height - 1));
        spr᥈ topBorder = new spr᥈(new Point(0, 0), new Point(width - 1, 0));

        foreach (ht line in group.ᜀ)
        {
            // Line end points are recomputed against the group angle before sorting, because the
            // sort and the border crossings use these updated values.
            spr៣.ᜁ(line, ((sprᢔ)group).ᜀ, width, height);
            spr៣.ᜀ(line, ((sprᢔ)group).ᜀ, width, height);
        }

        group.ᜀ.Sort();

        // Above 45 degrees in magnitude, crossings are taken on the left border and compared by Y.
        // Otherwise they are taken on the top border and compared by X.
        if (Math.PI / 4.0 < Math.Abs(((sprᢔ)group).ᜀ))
        {
            Point crossing;

            int minY = -1000000;
            ht minFirst = (ht)group.ᜀ[0];
            ht minLast = (ht)group.ᜀ[0];
            if (sprᣪ.ᜀ(((sprᢔ)minFirst).ᜁ, leftBorder, out crossing))
            {
                minY = crossing.Y;
            }
            foreach (ht line in group.ᜀ)
            {
                int y = -1000000;
                // The slack is the smaller of the tolerance and the truncated ᜉ of the current
                // run's first line, so for ᜉ = 3.7 it is 3, and for any ᜉ of 5 or more it is 5.
                int slack = Math.Min(tolerance, (int)((sprᢔ)minFirst).ᜉ);
                if (sprᣪ.ᜀ(((sprᢔ)line).ᜁ, leftBorder, out crossing))
                {
                    y = crossing.Y;
                }
                // A crossing at least slack pixels above the current minimum starts a new run, and
                // both ends of the run restart at this line.
                if (y + slack <= minY && y < minY)
                {
                    minFirst = line;
                    minLast = line;
                    minY = y;
                }
                else if (minY + slack > y || minY >= y)
                {
                    minLast = line;
                    minY = y;
                }
            }

            int maxY = -1000000;
            ht maxFirst = (ht)group.ᜀ[0];
            ht maxLast = (ht)group.ᜀ[0];
            if (sprᣪ.ᜀ(((sprᢔ)maxFirst).ᜂ, leftBorder, out crossing))
            {
                maxY = crossing.Y;
            }
            foreach (ht line in group.ᜀ)
            {
                int y = -1000000;
                int slack = Math.Min(tolerance, (int)((sprᢔ)maxFirst).ᜉ);
                if (sprᣪ.ᜀ(((sprᢔ)line).ᜂ, leftBorder, out crossing))
                {
                    y = crossing.Y;
                }
                // This mirrors the minimum scan: a crossing at least slack pixels below the
                // current maximum starts a new run.
                if (maxY + slack <= y && maxY < y)
                {
                    maxFirst = line;
                    maxLast = line;
                    maxY = y;
                }
                else if (y + slack > maxY || y >= maxY)
                {
                    maxLast = line;
                    maxY = y;
                }
            }

            // Each refit line joins one end point of the run's first line to the matching end
            // point of its last line, so the angle comes from the run's spread rather than from a
            // single line.
            spr᥈ firstLine = new spr᥈(((sprᢔ)minFirst).ᜅ, ((sprᢔ)minLast).ᜆ);
            spr᥈ secondLine = new spr᥈(((sprᢔ)maxFirst).ᜇ, ((sprᢔ)maxLast).ᜈ);
            double firstAngle = sprᣪ.ᜀ(firstLine.ᜀ());
            double secondAngle = sprᣪ.ᜀ(secondLine.ᜀ());
            double firstDelta = sprᣪ.ᜀ(((sprᢔ)group).ᜀ, firstAngle);
            double secondDelta = sprᣪ.ᜀ(((sprᢔ)group).ᜀ, secondAngle);
            // The angle is replaced only when a refit stays within 15 degrees (π/12 rad) of the
            // estimate, and then the closer refit is used. If both deviate more, the weighted
            // estimate is kept.
            if (Math.Min(firstDelta, secondDelta) <= maxDeviation)
            {
                if (firstDelta < secondDelta)
                {
                    ((sprᢔ)group).ᜀ = firstAngle;
                }
                else
                {
                    ((sprᢔ)group).ᜀ = secondAngle;
                }
            }
        }
        else
        {
            Point crossing;

            int minX = -1000000;
            ht minFirst = (ht)group.ᜀ[0];
            ht minLast = (ht)group.ᜀ[0];
            if (sprᣪ.ᜀ(((sprᢔ)minFirst).ᜃ, topBorder, out crossing))
            {
                minX = crossing.X;
            }
            foreach (ht line in group.ᜀ)
            {
                int x = -1000000;
                int slack = Math.Min(tolerance, (int)((sprᢔ)minFirst).ᜉ);
                if (sprᣪ.ᜀ(((sprᢔ)line).ᜃ, topBorder, out crossing))
                {
                    x = crossing.X;
                }
                if (x + slack <= minX && x < minX)
                {
                    minFirst = line;
                    minLast = line;
                    minX = x;
                }
                else if (minX + slack > x || minX >= x)
                {
                    minLast = line;
                    minX = x;
                }
            }

            int maxX = -1000000;
            ht maxFirst = (ht)group.ᜀ[0];
            ht maxLast = (ht)group.ᜀ[0];
            if (sprᣪ.ᜀ(((sprᢔ)maxFirst).ᜄ, topBorder, out crossing))
            {
                maxX = crossing.X;
            }
            foreach (ht line in group.ᜀ)
            {
                int x = -1000000;
                int slack = Math.Min(tolerance, (int)((sprᢔ)maxFirst).ᜉ);
                if (sprᣪ.ᜀ(((sprᢔ)line).ᜄ, topBorder, out crossing))
                {
                    x = crossing.X;
                }
                if (maxX + slack <= x && maxX < x)
                {
                    maxFirst = line;
                    maxLast = line;
                    maxX = x;
                }
                else if (x + slack > maxX || x >= maxX)
                {
                    maxLast = line;
                    maxX = x;
                }
            }

            spr᥈ firstLine = new spr᥈(((sprᢔ)minFirst).ᜅ, ((sprᢔ)minLast).ᜇ);
            spr᥈ secondLine = new spr᥈(((sprᢔ)maxFirst).ᜆ, ((sprᢔ)maxLast).ᜈ);
            double firstAngle = sprᣪ.ᜀ(firstLine.ᜀ());
            double secondAngle = sprᣪ.ᜀ(secondLine.ᜀ());
            double firstDelta = sprᣪ.ᜀ(((sprᢔ)group).ᜀ, firstAngle);
            double secondDelta = sprᣪ.ᜀ(((sprᢔ)group).ᜀ, secondAngle);
            if (Math.Min(firstDelta, secondDelta) <= maxDeviation)
            {
                if (firstDelta < secondDelta)
                {
                    ((sprᢔ)group).ᜀ = firstAngle;
                }
                else
                {
                    ((sprᢔ)group).ᜀ = secondAngle;
                }
            }
        }
    }
}
