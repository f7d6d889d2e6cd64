/// <summary>
/// Body delimited by read-only start and end markers.
/// </summary>
internal interface IPairedBody
{
#if WELRITEC_IPAIREDBODY_MARKERS_UNUSED // implemented by nothing and read by nothing built (its one extender IElementOptions in WelriTec.3 is named by nothing); RangeMarker is declared nowhere and settled by no twin (WT322 S32)
	RangeMarker Start { get; }
#endif

#if WELRITEC_IPAIREDBODY_MARKERS_UNUSED
	RangeMarker End { get; }
#endif
}
