/*
 * Holds a list of resource items, an image cache and settings. Each of the three is created the
 * first time it is read, so none of these properties returns null.
 */
using System.Collections;

internal class ResourceContainer
{
    private ArrayList items;
    private ImageCacheTable imageCache;
    private ContainerSettings settings;

    public ContainerSettings Settings
    {
        get
        {
            if (settings == null)
                settings = new ContainerSettings();

            return settings;
        }
    }

    public ImageCacheTable ImageCache
    {
        get
        {
            if (imageCache == null)
                imageCache = new ImageCacheTable();

            return imageCache;
        }
    }

    public ArrayList Items
    {
        get
        {
            if (items == null)
                items = new ArrayList();

            return items;
        }
    }

    /// <summary>
    /// Makes this container the item's owner before listing it. Adding the same item twice lists it
    /// twice, because ArrayList allows duplicates.
    /// </summary>
    public void Add4(ResourceItem item)
    {
        item.SetContainer(this);
        Items.Add(item);
    }
}
