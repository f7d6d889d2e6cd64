/*
 * Holds the shared BlockSize constant, fixed at 72.
 */
using System.Security.Cryptography;

internal class Defaults
{
	public const int BlockSize = 72;
}
