/*
 * Holds one list definition's settings: nine level slots, an active flag, a style, a name and a
 * public hashtable, with each property passing straight through to its field.
 */
using System.Collections;
using WelriTec.Documents;

internal class ListTemplate : CharacterStyleRef
{
    private ArrayList levels;
    private bool isActive;
    private ListStyle style;
    private string name;
    internal Hashtable Lookup = new Hashtable();

    internal ListTemplate()
    {
        this.isActive = false;
        this.levels = new ArrayList();
        // Pre-fills nine null slots so that levels 0 through 8 can be set by index, since an
        // ArrayList indexer cannot extend the list.
        for (int i = 0; i < 9; i++)
        {
            this.levels.Add(null);
        }
    }

    internal ListStyle Style
    {
        get { return this.style; }
        set { this.style = value; }
    }

    internal ArrayList Levels
    {
        get { return this.levels; }
        set { this.levels = value; }
    }

    internal bool IsActive
    {
        get { return this.isActive; }
        set { this.isActive = value; }
    }

    internal string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }
}
