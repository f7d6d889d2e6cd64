/*
 * Navigates a disposable named hierarchy: enter or create children, remove or test names, list
 * names and folders, and report the current path.
 */
using System;

internal partial interface IPathStore : IDisposable
{
    IPathStore Enter(string name);
    IPathStore Create(string name);
    void Remove(string name);
    bool Exists(string name);
    string[] Names();
    string[] Folders();
    string Path();
}
