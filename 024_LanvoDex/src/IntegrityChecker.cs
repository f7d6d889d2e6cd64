/*
 * Overrides the base check hook so that it throws when values read from adst() differ from fixed
 * constants.
 */
using System;
using LanvoDex.Actions;

internal class IntegrityChecker : CheckBase
{
	protected override void RunIntegrityCheck()
	{
		int b = 13;
		// Any one mismatch among the four comparisons is enough to throw.
		if (adst().wfr() != 0 || adst().wfp() != 61463 || adst().wfo() != 0 || adst().wfq() != 8L)
		{
			throw new Exception(PdfNamedAction.b("", b));
		}
	}
}
