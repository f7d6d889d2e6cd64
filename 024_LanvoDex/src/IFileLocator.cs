/*
 * Locates a NamedAction from two strings; the parameterless overload returns an ArrayList.
 */
using System.Collections;

internal interface IFileLocator
{
    NamedAction Locate(string A_0, string A_1);

    ArrayList Locate();
}
