/*
 * A delegate type that takes one item and caller state and returns an integer, the same signature
 * as MatchCallback.
 */
using System.Web;
using System.Web.SessionState;

internal delegate int SortCallback(ComparedItem item, object state);
