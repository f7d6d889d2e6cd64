/// <summary>
/// Holds two Buffer stores, an enabled flag and a capacity that starts at 150, each read and
/// written through paired methods. Each store getter creates its Buffer on the first call and
/// returns that same instance afterwards.
/// </summary>
internal class BoundInput
{
    # region Fields        
    private Buffer _primaryStore;

    private Buffer _secondaryStore;

    private bool _enabled;

    private int _capacity = 150;
    # endregion
    
    #region Properties
    internal int Capacity()
    {
        return this._capacity;
    }

    internal void Capacity(int value)
    {
        // Values below 0 or above 500 are ignored without error, so the previous capacity is kept.
        if (value < 0 || value > 500)
        {
            return;
        }
        this._capacity = value;
    }

    internal Buffer SecondaryStore()
    {
        if (this._secondaryStore == null)
        {
            this._secondaryStore = new Buffer();
        }
        return this._secondaryStore;
    }

    internal Buffer PrimaryStore()
    {
        if (this._primaryStore == null)
        {
            this._primaryStore = new Buffer();
        }
        return this._primaryStore;
    }

    internal bool IsEnabled()
    {
        return this._enabled;
    }

    internal void IsEnabled(bool value)
    {
        this._enabled = value;
    }
    #endregion
}
