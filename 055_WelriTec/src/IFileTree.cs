/*
 * Disposable tree of named streams and nested trees that can open, create, remove, check, list,
 * enter and attach entries.
 */
using System;

internal interface IFileTree : IDisposable
{
	TreeStream Open(string name);
	TreeStream Create(string name);
	void Remove(string name);
	IFileTree Enter(string name);
	IFileTree Descend(string name);
	bool Exists(string name);
	string[] Names();
	string CurrentPath();
	void Attach(IFileTree tree);
	void Attach(TreeStream stream);
}
