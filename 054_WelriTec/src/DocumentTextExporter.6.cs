/*
 * Builds a text buffer for a section by running a long, fixed sequence of tests against the
 * section's document settings and appending one separator-prefixed piece of text for each test
 * that passes. Every test fetches the settings object through A_0.Document.Settings.zjf() and asks
 * zjo about one ListLevelNumber2 value. Some tests append when the answer is true and others,
 * marked with !, append when it is false. The method writes no fields, so its result comes from
 * the settings at call time, from what the appended expression yields, and from the order of the
 * tests.
 */
using System;
using WelriTec;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{

    /// <summary>
    /// Each call returns a new buffer that this method keeps no reference to. A_0, its Document and
    /// its Settings must not be null, and zjf() must not return null. The first test dereferences
    /// all of them, and C# throws NullReferenceException on member access through a null reference.
    /// </summary>
    private TextBuffer BuildSectionEntries(Section A_0)
    {
        // This is a freshly constructed buffer. If no test passes, it is returned without any aesl
        // call having been made on it.
        TextBuffer entries = new TextBuffer();
        // Each test re-runs the whole chain from Document.Settings.zjf() to zjo, and nothing
        // caches the answer between tests. The integer literal is cast to ListLevelNumber2, and C#
        // does not check that the number matches a declared member of that enum.
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)1))
        {
            // The piece appended is separator followed by the result of BookmarkStart.b called
            // with an empty string and 9. Every branch in this method appends this same
            // expression, and each append evaluates it again.
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)4))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)3))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)2))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)5))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)6))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)8))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)7))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)9))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)12))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)11))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)23))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)25))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)24))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)19))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // This is the first negated test: the piece is appended when zjo reports false for 16.
        // When moving or editing a test, keep its ! with its value. Dropping it inverts which
        // state of that option produces a piece.
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)16))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)32))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)31))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)30))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // The tests for 33 through 42 are all negated. A settings object for which zjo answers
        // false for each of them therefore adds one piece per test in this stretch.
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)33))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)34))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)37))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)39))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)40))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)41))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)42))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // As a worked example, suppose zjo returns true for 46 and false for 47, 44 and 48. Then
        // this test and the next three all append, giving four pieces. If 46 is false and the
        // other three are true, none of the four appends.
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)46))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)47))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)44))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)48))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)21))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)15))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // Positive and negated tests alternate irregularly, so read the polarity test by test.
        // Here 22 appends when zjo reports true, and 45 just below appends when it reports false.
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)22))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)45))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)26))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)28))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)27))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)36))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // The values in this run do not ascend, for example 63, then 14, then 35. The order of
        // appends follows the order of the tests, not the numeric values, so a new test must go
        // where its piece should appear in the buffer.
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)63))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)14))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)35))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)17))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)38))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // The test for 10 appends on true. The five tests after it, for 61, 62, 59, 52 and 43,
        // append on false.
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)10))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)61))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)62))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)59))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)52))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)43))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)20))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // From here through the test of 60, every test is negated. A piece is added for each value
        // in this run that zjo reports as false.
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)56))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)55))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)51))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)13))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // The values 68 and 67 are the largest numbers tested here, so this method does not test
        // the values from 1 to 68 in numeric order.
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)68))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)67))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)49))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)53))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)57))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)64))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)65))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)58))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)66))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)50))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)54))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        if (!A_0.Document.Settings.zjf().zjo((ListLevelNumber2)60))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // Value 23 is also tested earlier with the same positive form. When zjo reports true for
        // 23, that option contributes two pieces: one at its earlier position and one here at the
        // end.
        if (A_0.Document.Settings.zjf().zjo((ListLevelNumber2)23))
        {
            entries.aesl(separator + BookmarkStart.b("", 9));
        }
        // Nothing is added after the last test. The returned buffer holds exactly one piece per
        // passing test, in test order.
        return entries;
    }
}
