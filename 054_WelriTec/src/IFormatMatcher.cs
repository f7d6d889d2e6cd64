/*
 * Tests one mh value and returns true when it matches.
 */
using WelriTec.Formatting;

internal interface IFormatMatcher
{
	bool Matches(mh format);
}
