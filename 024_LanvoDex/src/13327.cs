/*
 * Declares a delegate type that takes one string and returns another string.
 */
using System.Web;
using System.Web.SessionState;

internal delegate string StringTransform(string text);
