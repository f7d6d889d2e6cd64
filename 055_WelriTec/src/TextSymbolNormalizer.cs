/*
 * Rewrites text through two fixed chains of substring replacements, each held in a private method
 * that takes a string and returns the rewritten copy. Every step hands a pair of values from
 * BookmarkStart.b, built with a key that is constant within the method, to String.Replace and
 * assigns the result back, so each step sees the output of all earlier steps. Neither method reads
 * or writes fields, so either can be called alone. Applying both to one text can give a result
 * that depends on which runs first, because one chain's output may contain text the other searches
 * for.
 */
using WelriTec;
using System;
using System.Runtime.CompilerServices;

internal partial class TextSymbolNormalizer : TextNormalizerBase, IDisposable
{
    /// <summary>
    /// Applies its steps from top to bottom and returns the final text. String.Replace compares
    /// ordinally and replaces every non-overlapping match, scanning left to right. It does not
    /// rescan the text it inserts within the same call, so an inserted value can only be matched by
    /// a later step. A null input throws NullReferenceException at the first step. An input with no
    /// matches comes back with its content unchanged.
    /// </summary>
    private string ReplaceSpecialSequences(string string_0)
    {
        // Key passed as the second argument to every BookmarkStart.b call in this method; changing
        // it changes the arguments of every step at once.
        int num = 6;
        // The loop body runs a single time: the return at its end leaves the method on the first
        // pass, so the loop adds no repetition.
        while (true)
        {
            // Each step reassigns string_0, so steps compose in order. For example, if one step
            // turns A into B and a later one turns B into C, an input A ends as C. Reordering
            // steps can therefore change the result even when no single step changes.
            string_0 = string_0.Replace(BookmarkStart.b("囶停偗偞偪偌偢偨偦偭偑偿\x0002傁傇\x0002偻偼傂偯偲傌", num), BookmarkStart.b("圧借借借借倀偘偨偦偞倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偓偳偆\x0002偼傂偯偲儀", num), BookmarkStart.b("圦偑偳偆倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借借倀傌偔傆儁傄偡", num), BookmarkStart.b("圥傆偳偙傄儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("圬傇偳偗偞儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傌偘偤傊僀", num), BookmarkStart.b("圦傆偳偙傄儀", num));
            // This search argument matches the one two steps above, whose pass already replaced
            // every match present then. Here it can match only text created by the step in
            // between.
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("圬傇偳偗偞儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偖傍偤僀", num), BookmarkStart.b("圬傇偳偗偞儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偐偾偐儀", num), BookmarkStart.b("圬傇偳偗偞儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傌偘偤傊僀", num), BookmarkStart.b("圼倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("圽倀僀偤偸偙儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            // From here several steps share search literals with the steps above but pair them
            // with different replacement values. The value a given match receives is decided by
            // whichever matching step runs first.
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傌偘偤傊僀", num), BookmarkStart.b("䀀嘀儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("䀀廀儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傌偘偤傊僀", num), BookmarkStart.b("䀀吀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("䀀唀倀僀偤偸偙儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偄偪偯偵僀", num), BookmarkStart.b("䀀倀僀偤偸偙儀", num));
            // This step and those after it pair different search literals with one shared
            // replacement value, so many distinct inputs converge on the same output. Once merged,
            // later steps can no longer tell them apart.
            string_0 = string_0.Replace(BookmarkStart.b("圡偓偳偆惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偵偞傇偤傂傆惀", num), BookmarkStart.b("䀀倀僀偤偸偙儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偓偳偆惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借冠", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偸偰偸惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偑偔偨偠惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借円偭円惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傑偍傕惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傄傄惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傕傃傒惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傐傐惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傚傂傀惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傒傛傐惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偆偟傎惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偟偠傑惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偓傂傇惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傏傒傄惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偗偐偣惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傚傉惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偲偡傓惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傃傇傆惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偧偑惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傕傑傇傄惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傗傐傀惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偟傑惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借墠偟偙偞惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傊偔傈傆惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傄偰偐偛惀", num), BookmarkStart.b("䀀倀傊偑偸偙倀", num));
            // These steps reuse the replacement value of earlier steps, so their output merges
            // with text those steps already produced.
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傑偐僀", num), BookmarkStart.b("圬傇偳偗偞儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傆偋偸僀", num), BookmarkStart.b("圬傇偳偗偞儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            // Returns the result of the last step. The caller's original string object is
            // untouched, since strings are immutable and each Replace returns a new instance, or
            // the same one when nothing matched.
            return string_0;
        }
    }

    /// <summary>
    /// Same shape as the other method but with its own key and step list. Its steps only add to or
    /// rewrite the text it receives, so it produces nothing beyond what its own pairs insert.
    /// </summary>
    private string ReplaceSymbols(string string_0)
    {
        // Key for every BookmarkStart.b call here. Literals that also appear in the other method
        // are passed here with a different key, so they are separate calls and should not be
        // assumed to yield the same value.
        int num = 14;
        while (true)
        {
            // Steps here alternate between a small set of replacement values. Several distinct
            // search literals map to one shared replacement, so differently written inputs end up
            // as the same text.
            string_0 = string_0.Replace(BookmarkStart.b("囶偐偙偖偪偌偢偨偦偭偑偿\x0002傁傇\x0002偻偼傂偯偲傌", num), BookmarkStart.b("圲借借借借倀傉偻乀", num));
            // This search literal and its replacement recur further down. The later copies act
            // only on text produced by the steps between them, because this pass replaces every
            // match present at this point.
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("圣榀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傂傏傄惀", num), BookmarkStart.b("圤傎偭惀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偓偳偆\x0002偼傂偯偲儀", num), BookmarkStart.b("圲借借借借倀傌偔傆儀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("圣榀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偟偭偐僀", num), BookmarkStart.b("圤傎偭惀", num));
            // This search literal is close to the repeated ones around it but not equal. It is
            // matched independently, and only if the steps before it left such text in place.
            string_0 = string_0.Replace(BookmarkStart.b("圡偓偳偆儀", num), BookmarkStart.b("圽偄倀偺偡惀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借傚傑傆惀", num), BookmarkStart.b("圤傎偭惀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圡偐偙儀", num), BookmarkStart.b("圣榀", num));
            string_0 = string_0.Replace(BookmarkStart.b("圧借借借借偄偯偒惀", num), BookmarkStart.b("圤傎偭惀", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            string_0 = string_0.Replace(BookmarkStart.b("", num), BookmarkStart.b("", num));
            // Returns the text after the last step. The result depends only on the input and on
            // the values BookmarkStart.b returns for the method's literals and key.
            return string_0;
        }
    }
}
