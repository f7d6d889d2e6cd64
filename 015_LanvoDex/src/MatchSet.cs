/*
 * Groups an array of Match results with a hashtable of attributes, both held as plain public
 * fields.
 */
using System.Collections;

internal class MatchSet
{
	public Match[] Matches;

	public Hashtable Attributes;
}
