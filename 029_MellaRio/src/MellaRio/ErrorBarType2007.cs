/*
 * Error bar kinds start at 1, from percentage 1 to stdErr 5.
 */
namespace MellaRio
{
	public enum ErrorBarType2007
	{
		percentage = 1,
		fixedVal,
		stdDev, 
		cust,
		stdErr
	}
}
