/*
 * Wraps one integer, fixed at construction and exposed read-only through Index.
 */
using System;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Resources;
using System.Security.Permissions;
using System.Security.Cryptography;

internal class IndexHolder
{
    public IndexHolder(int A_0)
    {
        this.index = A_0;
    }

    public int Index
    {
        get
        {
            return this.index;
        }
    }

    /// <summary>
    /// Never changed after the constructor runs.
    /// </summary>
    private int index;
}
