/*
 * Five byte constants named for their values: 0, 1, 4, 5 and 6.
 */
using System.Net.Sockets;

internal class StatusCodes
{
	internal const byte Value4 = 4;

	internal const byte Value5 = 5;

	internal const byte Value1 = 1;

	internal const byte Value0 = 0;

	internal const byte Value6 = 6;

	public StatusCodes()
	{
	}
}
