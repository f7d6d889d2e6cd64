/*
 * Holds one subtotal setting: a type, three flags, a level, a position and a list of integers. The
 * constructor sets the type to SubtotalTypes.Default and leaves every other field at its default.
 * The list is created only when Indices is first read.
 */
using System.Collections.Generic;
using MellaRio;

internal class SubtotalOptions
{
    private SubtotalTypes subtotalType;

    private bool isEnabled;

    private int level;

    private int position;

    private bool isHidden;

    private bool isCustom;

    private List<int> indices;

    public SubtotalTypes SubtotalType
    {
        get
        {

            return this.subtotalType;
        }
        set
        {

            this.subtotalType = value;
        }
    }

    public bool IsEnabled
    {
        get
        {

            return this.isEnabled;
        }
        set
        {

            this.isEnabled = value;
        }
    }

    public int Level
    {
        get
        {

            return this.level;
        }
        set
        {

            this.level = value;
        }
    }

    public int Position
    {
        get
        {

            return this.position;
        }
        set
        {

            this.position = value;
        }
    }

    public bool IsHidden
    {
        get
        {

            return this.isHidden;
        }
        set
        {

            this.isHidden = value;
        }
    }

    public bool IsCustom
    {
        get
        {

            return this.isCustom;
        }
        set
        {

            this.isCustom = value;
        }
    }

    /// <summary>
    /// Creates the list on first access, so reading Indices never returns null and later additions
    /// persist in the shared list.
    /// </summary>
    public List<int> Indices
    {
        get
        {

            if (this.indices == null)
            {
                this.indices = new List<int>();

            }
            return this.indices;
        }
    }

    /// <summary>
    /// Gives -1 only when Indices has never been read; a list that was created but is still empty
    /// makes indices[0] throw ArgumentOutOfRangeException.
    /// </summary>
    public int FirstValue
    {
        get
        {

            if (this.indices == null)
            {

                return -1;
            }
            return this.indices[0];
        }
    }

    public SubtotalOptions()
    {

        this.SubtotalType = SubtotalTypes.Default;
    }
}
