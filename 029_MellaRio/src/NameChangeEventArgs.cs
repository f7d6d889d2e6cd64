/*
 * Carries an old and a new name for a name-change event; both can be read anywhere but set only
 * within the assembly.
 */
using System;

internal class NameChangeEventArgs : System.EventArgs
{
    private string oldName;
    private string newName;

    #region properties
    public string OldName
    {
        get
        {
            return oldName;
        }
        internal set
        {
            oldName = value;
        }
    }

    public string NewName
    {
        get
        {
            return newName;
        }
        internal set
        {
            newName = value;
        }
    }
    #endregion
}
