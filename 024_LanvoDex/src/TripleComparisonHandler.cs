/*
 * A delegate type that compares three items using caller state and returns an integer.
 */
using System.Web;
using System.Web.SessionState;

internal delegate int TripleComparisonHandler(ComparedItem first, ComparedItem second, ComparedItem third, object state);
