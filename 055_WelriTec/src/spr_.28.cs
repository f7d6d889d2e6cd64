/*
 * Four parameterless private methods each replay a fixed list of calls on the field nzz, with no
 * branches, loops or inputs apart from the fields nzz and odc. Every string argument, and every
 * key used to index odc, comes from ColumnCollection.b called with a literal and that method's
 * local num. Each method starts with a three-argument nzz.ᜂ call, then mixes two-argument ᜃ calls,
 * three-argument ᜁ calls and bare ᜁ() calls. In each method the bare ᜁ() calls equal the ᜂ and ᜃ
 * calls in number, and at no point do they outnumber those made before them.
 */
using System;
using WelriTec.Collections;

internal partial class sprᬶ : IDisposable
{
	/// <summary>
	/// Counting ᜂ and ᜃ as plus one and bare ᜁ() as minus one, the running total here peaks at 4
	/// and ends at 0; inserting or removing any one of these calls changes that balance for
	/// everything after it.
	/// </summary>
	private void WriteBlockA()
	{
		// This value is the second argument of every ColumnCollection.b call in this method, so
		// changing it affects every argument below, not a single one.
		int num = 17;
		// The odc lookup is the third argument to ᜂ, but the second argument to the ᜃ and
		// three-argument ᜁ calls that follow.
		nzz.ᜂ(ColumnCollection.b("", num), ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		// The first ᜃ call lifts the running count from 1 to 2; the bare ᜁ() two lines down brings
		// it back to 1.
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		// This bare ᜁ() is the first one, and it follows exactly one ᜃ, so the count returns to 1.
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		// Two ᜃ calls in a row lift the count to 3, and the one bare ᜁ() that follows leaves it at
		// 2 rather than 1.
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		// Another pair of ᜃ calls lifts the count from 2 to 4, its highest value in this method;
		// each later ᜃ is closed by its own bare ᜁ() before the next one.
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		// These four bare calls bring the count from 4 down to 0, one step each; the last of them
		// matches the opening ᜂ.
		nzz.ᜁ();
		nzz.ᜁ();
		nzz.ᜁ();
		nzz.ᜁ();
	}

	/// <summary>
	/// The count peaks at 2 here; after the opening ᜂ, each ᜃ is followed by its own bare ᜁ()
	/// before the next ᜃ.
	/// </summary>
	private void WriteBlockB()
	{
		// WriteBlockD uses the same value, 3, while WriteBlockA uses 17 and WriteBlockC uses 9.
		int num = 3;
		// WriteBlockC and the second group of WriteBlockD begin with this same call shape (ᜂ,
		// three ᜁ, ᜃ, ᜁ, bare ᜁ()), though with their own num.
		nzz.ᜂ(ColumnCollection.b("", num), ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		nzz.ᜁ();
	}

	/// <summary>
	/// The first sixteen calls share WriteBlockB's opening shape; the count peaks at 4, and the
	/// closing calls at the end bring it back to 0.
	/// </summary>
	private void WriteBlockC()
	{
		// Only the ColumnCollection.b argument differs from WriteBlockB's setup; the call methods
		// are the same.
		int num = 9;
		nzz.ᜂ(ColumnCollection.b("", num), ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		// Back-to-back ᜃ calls take the count from 1 to 3, and the bare ᜁ() after the two
		// three-argument ᜁ calls leaves it at 2.
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		// These three bare calls, together with the one above, step the count from 4 down to 0.
		nzz.ᜁ();
		nzz.ᜁ();
		nzz.ᜁ();
	}

	/// <summary>
	/// The body is two groups in sequence, each opened by ᜂ and returning the count to 0 before the
	/// next begins; the count never exceeds 2.
	/// </summary>
	private void WriteBlockD()
	{
		// Same value as WriteBlockB, and the second group below repeats WriteBlockB's call shape
		// exactly.
		int num = 3;
		nzz.ᜂ(ColumnCollection.b("", num), ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		// This bare ᜁ() ends the first group at a count of 0, so the ᜂ on the next line starts at
		// the same level as the first one.
		nzz.ᜁ();
		nzz.ᜂ(ColumnCollection.b("", num), ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)], ColumnCollection.b("", num));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", num), odc[ColumnCollection.b("", num)]);
		nzz.ᜁ();
		// The last bare ᜁ() matches the second ᜂ, so the method leaves the count at 0, as each of
		// the other three does.
		nzz.ᜁ();
	}
}
