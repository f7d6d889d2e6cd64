/*
 * Delegate taking three Context2 values plus caller state and returning an int.
 */
using System.Security.Permissions;

internal delegate int Callback4(Context2 first, Context2 second, Context2 third, object state);
