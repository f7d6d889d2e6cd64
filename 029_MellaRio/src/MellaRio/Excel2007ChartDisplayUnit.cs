/*
 * Display units start at 1, running from hundreds 1 to trillions 9.
 */
namespace MellaRio
{
    internal enum Excel2007ChartDisplayUnit
    {
		hundreds = 1,
		thousands,
		tenThousands,
		hundredThousands,
		millions,
		tenMillions,
		hundredMillions,
		billions,
		trillions
    }
}
