/*
 * Declares a class with no state whose only member is an empty constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

class EmptyEntry
{
    public EmptyEntry()
    {
    }
}
