/// <summary>
/// A copyable type with no data of its own: Copy just returns a new DefaultCopyable.
/// </summary>
internal class DefaultCopyable : CopyableBase, ICopyable
{
    #region Methods (1)

    // Public Methods (1) 

    public override ICopyable Copy()
    {
        return new DefaultCopyable();
    }    

    #endregion Methods 

    #region Constructors (1) 

    public DefaultCopyable() 
    {
    }

    #endregion Constructors 
}
