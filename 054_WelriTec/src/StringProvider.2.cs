/*
 * Delegate for a callback with no parameters that returns a string.
 */
#nullable disable

internal delegate string StringProvider();
