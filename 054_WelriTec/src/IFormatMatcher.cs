using WelriTec.Formatting;

internal interface IFormatMatcher
{
#if WELRITEC_IFORMATMATCHER_UNUSED // implemented and called by nothing built; mh is declared nowhere and settled by no twin (WT322 S32)
	/// <summary>
	/// Tests one format object against the matcher's rule.
	/// </summary>
	bool Matches(mh format);
#endif
}
