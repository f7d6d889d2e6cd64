/*
 * A delegate type that takes one item and caller state and returns an integer.
 */
using System.Web;
using System.Web.SessionState;

internal delegate int MatchCallback(ComparedItem item, object state);
