/*
 * A delegate type that compares two items using caller-supplied state and returns an integer
 * result.
 */
using System.Web;
using System.Web.SessionState;

internal delegate int ComparisonHandler(ComparedItem first, ComparedItem second, object state);
