/*
 * Adapts an EntryStorage to IStringList by passing each member straight through to the wrapped
 * storage, renaming a few calls along the way. Dispose only drops the reference, so any member
 * used afterwards dereferences null and throws NullReferenceException.
 */
using System;
using System.Collections.Generic;

internal class StorageWrapper : IStringList
{
	#region Fields
 
	private EntryStorage _storage;
 
	#endregion
 
	#region Constructors
	public StorageWrapper(EntryStorage storage)
	{
		_storage = storage;
	}
 
	#endregion
 
	#region IDisposable Members
 
	public void Dispose()
	{
		// The null check makes repeated Dispose calls do nothing.
		if (_storage != null)
		{
			_storage = null;
 
			System.GC.SuppressFinalize(this);
		}
	}
 
	#endregion
 
	#region IStringList Members
 
	public StorageStream OpenStream(string streamName)
	{
		return _storage.OpenStream(streamName);
	}
 
	public StorageStream CreateStream(string streamName)
	{
		return _storage.CreateStream(streamName);
	}
 
	public void Delete(string streamName)
	{
		_storage.DeleteStream(streamName);
	}
 
	public bool ContainsStream(string streamName)
	{
		return _storage.HasStream(streamName);
	}
 
	public IStringList OpenStorage(string storageName)
	{
		// Returns the wrapped storage's result directly, without wrapping it in another
		// StorageWrapper.
		return _storage.OpenStorage(storageName);
	}
 
	public IStringList CreateStorage(string storageName)
	{
		return _storage.CreateStorage(storageName);
	}
 
	public void Remove(string storageName)
	{
		_storage.Remove(storageName);
	}
 
	public bool Contains(string storageName)
	{
		return _storage.HasStorage(storageName);
	}
 
	public void Commit()
	{
		_storage.Commit();
	}
 
	public string[] StreamNames
	{
		get { return _storage.StreamNames; }
	}
 
	public string[] StorageNames
	{
		get { return _storage.StorageNames; }
	}
 
	public string Name
	{
		get { return _storage.Name; }
	}
 
	public void CopyTo(IStringList destination)
	{
		_storage.CopyTo(destination);
	}
 
	public void CopyStream(StorageStream stream)
	{
		_storage.CopyStream(stream);
	}
 
	#endregion
}
