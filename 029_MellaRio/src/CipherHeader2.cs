/*
 * Holds the version, algorithm and mode that the RC4 routines check before each operation.
 */
using System;
using MellaRio.Core.Spreadsheet;

internal class CipherHeader2
{
	public CipherAlgorithm2 Version;

	public CipherAlgorithm Algorithm;

	public ErrorCode4 Mode;
}
