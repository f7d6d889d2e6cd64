/*
 * Holds an owner reference, a settings block and an observer list, each created on first access to
 * its property, and registers observers by letting each attach to this host before listing it.
 */
using System;
using System.Collections;

internal class ObserverHost
{
    private ArrayList m_observers;
    private SettingsBlock m_settings;
    private OwnerRef m_owner;

    public OwnerRef Owner
    {
        get
        {
            if (m_owner == null)
                m_owner = new OwnerRef();
            return m_owner;
        }
    }

    public SettingsBlock Settings
    {
        get
        {
            if (m_settings == null)
                m_settings = new SettingsBlock();
            return m_settings;
        }
    }

    public ArrayList Observers
    {
        get
        {
            if (m_observers == null)
                m_observers = new ArrayList();
            return m_observers;
        }
    }

    /// <summary>
    /// Attach runs before the add, so an observer whose Attach throws is not listed; the same
    /// observer can be added more than once.
    /// </summary>
    public void Register(IObserver observer)
    {
        observer.Attach(this);
        Observers.Add(observer);
    }
}
