/*
 * Maps an integer key to a string by matching it against a fixed set of negative constants in one
 * switch statement. Each branch, including the fallback, hands back the result of
 * RecordTableEnumerator.b called with a string literal and the selector 6. The method is static
 * and reads no fields, so it keeps no state between calls and does not depend on call order. The
 * using directive brings RecordTableEnumerator into scope for those calls.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper
{
	/// <summary>
	/// Gets its result entirely from RecordTableEnumerator.b and returns that value unchanged
	/// without inspecting it. The method has no side effects of its own, so repeated calls with the
	/// same key run the same branch. Any int is an acceptable argument, because unmatched keys fall
	/// through to the default branch rather than raising an error.
	/// </summary>
	internal static string Lookup(int A_0)
	{
		// Each case label is a distinct compile-time int constant, and C# rejects duplicate
		// labels, so adding a key that is already listed will not compile. The textual order of
		// the cases has no effect on which branch runs. The labels are kept in ascending numeric
		// order so a maintainer can find a key or confirm it is absent.
		switch (A_0)
		{
		// This is the smallest listed key. For example, Lookup(-16777216) lands here directly,
		// while Lookup(-16777217) is below every label and ends up in the default branch.
		case -16777216:
			return RecordTableEnumerator.b("", 6);
		case -16777088:
			return RecordTableEnumerator.b("", 6);
		case -16777077:
			return RecordTableEnumerator.b("", 6);
		case -16777011:
			return RecordTableEnumerator.b("", 6);
		case -16776961:
			return RecordTableEnumerator.b("", 6);
		case -16751616:
			return RecordTableEnumerator.b("", 6);
		case -16744448:
			return RecordTableEnumerator.b("", 6);
		case -16744320:
			return RecordTableEnumerator.b("", 6);
		case -16741493:
			return RecordTableEnumerator.b("", 6);
		case -16728065:
			return RecordTableEnumerator.b("", 6);
		case -16724271:
			return RecordTableEnumerator.b("", 6);
		case -16713062:
			return RecordTableEnumerator.b("", 6);
		case -16711936:
			return RecordTableEnumerator.b("", 6);
		case -16711809:
			return RecordTableEnumerator.b("", 6);
		case -16711681:
			return RecordTableEnumerator.b("", 6);
		case -15132304:
			return RecordTableEnumerator.b("", 6);
		case -14774017:
			return RecordTableEnumerator.b("", 6);
		case -14634326:
			return RecordTableEnumerator.b("", 6);
		case -14513374:
			return RecordTableEnumerator.b("", 6);
		case -13726889:
			return RecordTableEnumerator.b("", 6);
		case -13676721:
			return RecordTableEnumerator.b("", 6);
		case -13447886:
			return RecordTableEnumerator.b("", 6);
		case -12799119:
			return RecordTableEnumerator.b("", 6);
		case -12525360:
			return RecordTableEnumerator.b("", 6);
		case -12490271:
			return RecordTableEnumerator.b("", 6);
		case -12156236:
			return RecordTableEnumerator.b("", 6);
		case -12042869:
			return RecordTableEnumerator.b("", 6);
		case -12004916:
			return RecordTableEnumerator.b("", 6);
		case -11861886:
			return RecordTableEnumerator.b("", 6);
		case -11179217:
			return RecordTableEnumerator.b("", 6);
		case -10510688:
			return RecordTableEnumerator.b("", 6);
		case -10185235:
			return RecordTableEnumerator.b("", 6);
		case -10039894:
			return RecordTableEnumerator.b("", 6);
		case -9868951:
			return RecordTableEnumerator.b("", 6);
		case -9807155:
			return RecordTableEnumerator.b("", 6);
		case -9728477:
			return RecordTableEnumerator.b("", 6);
		case -9404272:
			return RecordTableEnumerator.b("", 6);
		case -8943463:
			return RecordTableEnumerator.b("", 6);
		case -8689426:
			return RecordTableEnumerator.b("", 6);
		case -8586240:
			return RecordTableEnumerator.b("", 6);
		case -8388864:
			return RecordTableEnumerator.b("", 6);
		case -8388652:
			return RecordTableEnumerator.b("", 6);
		// The keys are not evenly spaced. For example, -8388652 and -8388608 are 44 apart, so a
		// value between them, such as -8388630, matches neither label and goes to the default
		// branch.
		case -8388608:
			return RecordTableEnumerator.b("", 6);
		case -8388480:
			return RecordTableEnumerator.b("", 6);
		case -8355840:
			return RecordTableEnumerator.b("", 6);
		case -8355712:
			return RecordTableEnumerator.b("", 6);
		case -7876885:
			return RecordTableEnumerator.b("", 6);
		case -7876870:
			return RecordTableEnumerator.b("", 6);
		case -7722014:
			return RecordTableEnumerator.b("", 6);
		case -7667712:
			return RecordTableEnumerator.b("", 6);
		case -7667573:
			return RecordTableEnumerator.b("", 6);
		case -7650029:
			return RecordTableEnumerator.b("", 6);
		case -7357301:
			return RecordTableEnumerator.b("", 6);
		case -7278960:
			return RecordTableEnumerator.b("", 6);
		case -7114533:
			return RecordTableEnumerator.b("", 6);
		case -7077677:
			return RecordTableEnumerator.b("", 6);
		case -6751336:
			return RecordTableEnumerator.b("", 6);
		case -6737204:
			return RecordTableEnumerator.b("", 6);
		case -6632142:
			return RecordTableEnumerator.b("", 6);
		case -6270419:
			return RecordTableEnumerator.b("", 6);
		case -5952982:
			return RecordTableEnumerator.b("", 6);
		case -5658199:
			return RecordTableEnumerator.b("", 6);
		case -5383962:
			return RecordTableEnumerator.b("", 6);
		case -5374161:
			return RecordTableEnumerator.b("", 6);
		case -5247250:
			return RecordTableEnumerator.b("", 6);
		case -5192482:
			return RecordTableEnumerator.b("", 6);
		case -5185306:
			return RecordTableEnumerator.b("", 6);
		case -5103070:
			return RecordTableEnumerator.b("", 6);
		case -4684277:
			return RecordTableEnumerator.b("", 6);
		case -4565549:
			return RecordTableEnumerator.b("", 6);
		case -4419697:
			return RecordTableEnumerator.b("", 6);
		case -4343957:
			return RecordTableEnumerator.b("", 6);
		case -4144960:
			return RecordTableEnumerator.b("", 6);
		case -3730043:
			return RecordTableEnumerator.b("", 6);
		case -3318692:
			return RecordTableEnumerator.b("", 6);
		case -3308225:
			return RecordTableEnumerator.b("", 6);
		case -2987746:
			return RecordTableEnumerator.b("", 6);
		case -2968436:
			return RecordTableEnumerator.b("", 6);
		case -2894893:
			return RecordTableEnumerator.b("", 6);
		case -2572328:
			return RecordTableEnumerator.b("", 6);
		case -2461482:
			return RecordTableEnumerator.b("", 6);
		case -2448096:
			return RecordTableEnumerator.b("", 6);
		case -2396013:
			return RecordTableEnumerator.b("", 6);
		case -2354116:
			return RecordTableEnumerator.b("", 6);
		case -2302756:
			return RecordTableEnumerator.b("", 6);
		case -2252579:
			return RecordTableEnumerator.b("", 6);
		case -2180985:
			return RecordTableEnumerator.b("", 6);
		case -2031617:
			return RecordTableEnumerator.b("", 6);
		case -1644806:
			return RecordTableEnumerator.b("", 6);
		case -1468806:
			return RecordTableEnumerator.b("", 6);
		case -1146130:
			return RecordTableEnumerator.b("", 6);
		case -1120086:
			return RecordTableEnumerator.b("", 6);
		case -1015680:
			return RecordTableEnumerator.b("", 6);
		case -989556:
			return RecordTableEnumerator.b("", 6);
		case -984833:
			return RecordTableEnumerator.b("", 6);
		case -983056:
			return RecordTableEnumerator.b("", 6);
		case -983041:
			return RecordTableEnumerator.b("", 6);
		case -744352:
			return RecordTableEnumerator.b("", 6);
		case -663885:
			return RecordTableEnumerator.b("", 6);
		case -657956:
			return RecordTableEnumerator.b("", 6);
		case -657931:
			return RecordTableEnumerator.b("", 6);
		case -655366:
			return RecordTableEnumerator.b("", 6);
		case -460545:
			return RecordTableEnumerator.b("", 6);
		case -360334:
			return RecordTableEnumerator.b("", 6);
		case -332841:
			return RecordTableEnumerator.b("", 6);
		case -331546:
			return RecordTableEnumerator.b("", 6);
		case -329096:
			return RecordTableEnumerator.b("", 6);
		case -133658:
			return RecordTableEnumerator.b("", 6);
		// From here upward the keys are much closer to zero. A new key in this range should be
		// placed in numeric order among these labels so the ascending sequence stays intact.
		case -65536:
			return RecordTableEnumerator.b("", 6);
		case -65281:
			return RecordTableEnumerator.b("", 6);
		case -60269:
			return RecordTableEnumerator.b("", 6);
		case -47872:
			return RecordTableEnumerator.b("", 6);
		case -40121:
			return RecordTableEnumerator.b("", 6);
		case -38476:
			return RecordTableEnumerator.b("", 6);
		case -32944:
			return RecordTableEnumerator.b("", 6);
		case -29696:
			return RecordTableEnumerator.b("", 6);
		case -24454:
			return RecordTableEnumerator.b("", 6);
		case -23296:
			return RecordTableEnumerator.b("", 6);
		case -18751:
			return RecordTableEnumerator.b("", 6);
		case -16181:
			return RecordTableEnumerator.b("", 6);
		case -10496:
			return RecordTableEnumerator.b("", 6);
		case -9543:
			return RecordTableEnumerator.b("", 6);
		case -8531:
			return RecordTableEnumerator.b("", 6);
		case -6987:
			return RecordTableEnumerator.b("", 6);
		case -6972:
			return RecordTableEnumerator.b("", 6);
		case -6943:
			return RecordTableEnumerator.b("", 6);
		case -5171:
			return RecordTableEnumerator.b("", 6);
		case -4139:
			return RecordTableEnumerator.b("", 6);
		case -3851:
			return RecordTableEnumerator.b("", 6);
		case -2578:
			return RecordTableEnumerator.b("", 6);
		case -1828:
			return RecordTableEnumerator.b("", 6);
		case -1331:
			return RecordTableEnumerator.b("", 6);
		case -1296:
			return RecordTableEnumerator.b("", 6);
		case -1286:
			return RecordTableEnumerator.b("", 6);
		// Neighbouring labels here are not contiguous. For example, -255 lies between -256 and
		// -32, matches no case, and is handled by the default branch.
		case -256:
			return RecordTableEnumerator.b("", 6);
		case -32:
			return RecordTableEnumerator.b("", 6);
		case -16:
			return RecordTableEnumerator.b("", 6);
		// -1 is the largest listed key, so zero and every positive int go to the default branch.
		// Likewise, -2 falls between -16 and -1, matches nothing, and is handled there.
		case -1:
			return RecordTableEnumerator.b("", 6);
		// Catches every int without a label, including int.MinValue, int.MaxValue and zero, so the
		// switch always returns and never needs a trailing return statement. Callers get the value
		// of the same RecordTableEnumerator.b call form as the matched branches, so this method
		// gives no separate signal that a key was unrecognised.
		default:
			return RecordTableEnumerator.b("", 6);
		}
	}
}
