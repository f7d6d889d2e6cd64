/*
 * Receives a list of CSS terms to collect in a single call.
 */
using System.Collections.Generic;

internal interface IPageCollector
{
	void Collect(IList<CssTerm> terms);
}
