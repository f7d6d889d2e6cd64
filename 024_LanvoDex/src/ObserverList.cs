/*
 * Keeps a list of observers with no nulls or duplicates and broadcasts a sender and message to
 * each one.
 */
using System;
using System.Collections;
internal class ObserverList : ListenerBase
{
	private readonly ArrayList observers = new ArrayList();
	public void AddObserver(Observer observer)
	{
		if (observer == null)
		{
			return;
		}
		if (observers.Contains(observer))
		{
			return;
		}
		observers.Add(observer);
	}
	public void RemoveObserver(Observer observer)
	{
		if (observer == null)
		{
			return;
		}
		// Passing an observer that is not registered does nothing.
		observers.Remove(observer);
	}
	public void NotifyAll(object sender, string message)
	{
		foreach (Observer observer in observers)
		{
			// An exception from one observer is swallowed, so the rest still get notified.
			try
			{
				observer.Notify(sender, message);
			}
			catch
			{
			}
		}
	}
}
