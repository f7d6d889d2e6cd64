/*
 * Delegate taking two Context2 values plus caller state and returning an int.
 */
using System.Security.Permissions;

internal delegate int CompareCallback(Context2 left, Context2 right, object state);
