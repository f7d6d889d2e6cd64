/*
 * Base object that holds a protected root storage and calls the overridable Initialize hook from
 * its constructor, so subclasses can set up state there.
 */
using System;

[CLSCompliant(false)]
internal class CompoundObject
{
    #region Fields

    protected StorageRoot rootStorage;

    #endregion

    #region Backing Fields

    internal StorageRoot RootStorage
    {
        get { return rootStorage; }
    }

    #endregion

    #region Constructors

    internal CompoundObject()
    {
        Initialize();
    }

    #endregion

    #region Methods

    protected internal virtual void Initialize()
    {
    }

    #endregion
}
