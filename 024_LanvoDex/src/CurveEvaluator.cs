/*
 * A delegate type that takes a start value, an end value, an argument array and state, and returns
 * a level state.
 */
using System.Web;
using System.Web.SessionState;
using System.Windows.Forms;

internal delegate ILevelState CurveEvaluator(double start, double end, object[] arguments, object state);
