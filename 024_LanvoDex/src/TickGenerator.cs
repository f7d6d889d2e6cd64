internal partial class TickGenerator : AxisRendererBase
{
    protected override AxisTick[] __n5feceb66ffc86f38d952786c(AxisTick[] A_0)
    {
        InitializeRange(A_0);
        AxisTick[] results = null;
        int attempt = 0;
        // Up to four attempts: each snaps the bounds to the current step and builds the ticks,
        // stopping when a step was given, rex.umk() holds or rex.uli accepts the ticks; otherwise
        // NextStep coarsens the step and the already snapped bounds are snapped again.
        while (attempt < 4)
        {
            // The quarter-step padding in CalculateMin and CalculateMax applies only on the first
            // attempt and only when rex.umj() is false.
            bool skipOffset = attempt != 0 || rex.umj();
            minValue = minIsAuto ? minValue : CalculateMin(minValue, stepSize, skipOffset);
            maxValue = maxIsAuto ? maxValue : CalculateMax(maxValue, stepSize, skipOffset);
            // With rex.umj(), a maximum whose raw value lies in (0, step] becomes exactly one
            // step, e.g. raw 7 with step 10 gives 10.
            if (!maxIsAuto && rex.umj() && rawMax > 0 && rawMax <= stepSize)
            {
                maxValue = stepSize;
            }

            // Rounded count of steps plus one, e.g. min 0, max 100, step 20 gives 6 ticks.
            int tickCount = (int)System.Math.Round(System.Math.Abs(maxValue - minValue) / stepSize) + 1;
            results = new AxisTick[tickCount];

            int unit = GetDecimalPlaces(stepSize);
            for (int i = 0; i < tickCount; i++)
            {
                // Rounding to the step's decimal places keeps accumulated floating error, like
                // 0.1*3, out of the tick values.
                results[i] = new DatePoint(i, System.Math.Round(minValue + stepSize * i, unit), rex.umo(), rex.ump());
            }

            if (maxValue > results[results.Length - 1].wfw())
            {
                rey((float)maxValue);
            }

            if (minValue < results[0].wfw())
            {
                rfb((float)minValue);
            }

            if (hasStep || rex.umk() || rex.uli(results))
            {
                break;
            }

            stepSize = NextStep(stepSize);
            attempt++;
        }

        return results;
    }

    private void InitializeRange(AxisTick[] A_0)
    {
        // A flag is set when the axis supplies a number rather than NaN; a set flag keeps that
        // bound fixed in the loop instead of snapping it.
        minIsAuto = !double.IsNaN(rex.uls().ahcg());
        maxIsAuto = !double.IsNaN(rex.uls().ahch());
        hasStep = !double.IsNaN(rex.uln());
        if (minIsAuto)
        {
            minValue = rex.uls().ahcg();
        }
        else
        {
            minValue = A_0[0].wfw();
        }

        if (maxIsAuto)
        {
            maxValue = rex.uls().ahch();
        }
        else
        {
            maxValue = A_0[A_0.Length - 1].wfw();
        }

        rawMax = maxValue;
        if (rex.umi() && AngleHelper.ajfc(maxValue, 1d))
        {
            maxIsAuto = true;
        }

        // A positive minimum is dropped to zero when the maximum exceeds it by more than 20%, e.g.
        // 10 and 50 give 0 and 50; the negative case below mirrors this.
        if (!minIsAuto && minValue > 0)
        {
            if (maxValue > minValue * 1.2)
            {
                minValue = 0;
                minIsAuto = true;
            }
        }

        if (!maxIsAuto)
        {
            if (maxValue < 0)
            {
                if (minValue < maxValue * 1.2)
                {
                    maxValue = 0;
                    maxIsAuto = true;
                }
            }
        }

        // When AngleHelper.ajfc holds for the two bounds, zero is fixed on one side: min becomes 0
        // for non-negative values, max otherwise.
        if (AngleHelper.ajfc(minValue, maxValue))
        {
            if (minValue >= 0)
            {
                minValue = 0;
                minIsAuto = true;
            }
            else
            {
                maxValue = 0;
                maxIsAuto = true;
            }
        }

        if (AngleHelper.ajfc(maxValue) && AngleHelper.ajfc(minValue))
        {
            maxValue = 1;
            maxIsAuto = true;
            minIsAuto = true;
        }

        if (hasStep)
        {
            stepSize = (float)rex.uln();
            return;
        }

        stepSize = CalculateStep(minValue, maxValue, maxIsAuto || (rex.umj() && !rex.umk()));
    }

    private static int GetDecimalPlaces(double A_0)
    {
        // Integral steps need no rounding; otherwise the step goes through float to decimal and is
        // scaled by ten until whole, e.g. 0.25 gives 2.
        if (A_0 == System.Math.Floor(A_0))
            return 0;
        decimal scaled = new decimal((float)A_0);
        int decimals = 0;
        while (scaled != decimal.Truncate(scaled))
        {
            scaled *= 10m;
            decimals++;
        }
        return decimals;
    }

    private static double CalculateMax(double A_0, double A_1, bool A_2)
    {
        // Example: value 87, step 20, padding on: divider 4 gives 80, the positive remainder steps
        // back to 60, then it steps up while below 92, ending at 100.
        int divider = (int)(A_0 / A_1);
        double tempMax = A_1 * divider;
        if (A_0 % A_1 > 0)
        {
            tempMax += A_0 < 0 ? A_1 : -A_1;
        }

        double offset = 0;
        if (!A_2)
        {
            offset = A_1 * 0.25;
        }

        while (tempMax < A_0 + offset)
        {
            tempMax += A_1;
        }

        return tempMax;
    }

    private static double CalculateMin(double A_0, double A_1, bool A_2)
    {
        // Example: value 13, step 5, padding on: 10 moves up to 15, then steps down while above
        // 11.75, ending at 10, unless AngleHelper.ajfc accepts the value, which returns it
        // unchanged.
        int divider = (int)(A_0 / A_1);
        double tempMin = A_1 * divider;
        if (A_0 % A_1 > 0)
        {
            tempMin += A_0 > 0 ? A_1 : -A_1;
        }

        double offset = 0;
        if (!A_2)
        {
            offset = A_1 * 0.25;
        }

        while (tempMin > A_0 - offset)
        {
            tempMin -= A_1;
        }

        if (AngleHelper.ajfc(A_0))
        {
            return A_0;
        }
        return tempMin;
    }

    private static double NextStep(double A_0)
    {
        int order = (int)System.Math.Floor(System.Math.Log10(A_0));
        double newSpace = System.Math.Pow(10, order);

        // Steps follow a 1-2-5 sequence per power of ten: 10 gives 20, 20 gives 50, 50 gives 100.
        int countOfNewSpace = (int)(A_0 / newSpace);
        double result;
        switch (countOfNewSpace)
        {
            case 1:
                result = 2 * newSpace;
                break;
            case 2:
                result = 5 * newSpace;
                break;
            default:
                result = 10 * newSpace;
                break;
        }

        return result;
    }

    private static double CalculateStep(double A_0, double A_1, bool A_2)
    {
        // Example: range 0 to 87 gives diff 87, order 1, rate 8.7 and step 10; with A_2 and a rate
        // matching 1, 2 or 5 under AngleHelper.ajfc, the step is a tenth of the range instead.
        double diff = System.Math.Abs(A_1 - A_0);
        int order = (int)System.Math.Log10(diff);
        if (diff * System.Math.Pow(10, order) < 1)
        {
            order--;
        }

        double base10 = System.Math.Pow(10, order);
        double rate = diff / base10;
        double spaceUnit;
        if (A_2 && (AngleHelper.ajfc(rate, 1d) || AngleHelper.ajfc(rate, 2d) || AngleHelper.ajfc(rate, 5d)))
        {
            spaceUnit = diff / 10;
        }
        else if (rate >= 1 && rate < 2)
        {
            spaceUnit = 2 * (base10 / 10);
        }
        else if (rate >= 2 && rate < 4)
        {
            spaceUnit = 5 * (base10 / 10);
        }
        else if (rate >= 4 && rate < 10)
        {
            spaceUnit = 10 * (base10 / 10);
        }
        else
        {
            spaceUnit = diff / 10;
        }

        return spaceUnit;
    }

    internal TickGenerator(AxisBase A_0) : base(A_0)
    {
    }
}
