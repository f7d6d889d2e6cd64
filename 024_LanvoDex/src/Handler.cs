/*
 * Delegate taking one Context2 and caller state and returning an int.
 */
using System.Security.Permissions;

internal delegate int Handler(Context2 context, object state);
