/*
 * Delegate receiving an unsigned 64-bit position and a char array and returning an int.
 */
using System.Security.Permissions;

internal delegate int CharWriter(System.UInt64 position, char[] chars);
