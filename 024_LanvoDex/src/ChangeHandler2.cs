/*
 * Delegate type for callbacks that take a sender object and StatusArgs.
 */
using System.Runtime.CompilerServices;

internal delegate void ChangeHandler2(object A_0, StatusArgs A_1);
