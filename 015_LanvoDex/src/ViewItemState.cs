/// <summary>
/// Holds four independent flags, each false until set, with one overloaded name serving as both
/// getter and setter. It also holds two helpers, Options and Layout, that are created lazily: each
/// builds its object on the first call and returns that same instance afterwards. Callers therefore
/// share and change that one object instead of replacing it, since neither helper has a setter.
/// </summary>
class ViewItemState
{
    internal bool IsEnabled()
    {
        return isEnabled;
    }
    
    internal void IsEnabled(bool value)
    {
        isEnabled = value;
    }
    
    internal bool IsVisible()
    {
        return isVisible;
    }
    
    internal void IsVisible(bool value)
    {
        isVisible = value;
    }
    
    internal bool IsSelected()
    {
        return isSelected;
    }
    
    internal void IsSelected(bool value)
    {
        isSelected = value;
    }
    
    internal bool IsExpanded()
    {
        return isExpanded;
    }
    
    internal void IsExpanded(bool value)
    {
        isExpanded = value;
    }
    
    internal Buffer Options()
    {
        if (options == null)
        {
            options = new Buffer();
        }
        return options;
    }
    
    internal PropertyLayout Layout()
    {
        if (layout == null)
        {
            layout = new PropertyLayout();
        }
        return layout;
    }

    private Buffer options;
    private PropertyLayout layout;
    private bool isEnabled;
    private bool isVisible;
    private bool isSelected;
    private bool isExpanded;
}
