// The observers of 062 ObservableItemList (item added, item removed, list cleared) and its list of clear watchers, written from its calls.
using System.Collections;

// Told of each item added: listener.Report(list, new ItemEventArgs(item)).
internal interface IItemAddedListener
{
    void Report(object sender, ItemEventArgs e);
}

// Told of each item removed: observer.Report(list, new ItemEventArgs(item)).
internal interface IItemRemovedObserver
{
    void Report(object sender, ItemEventArgs e);
}

// Told when the list is cleared: watcher.Report(list).
internal interface IClearWatcher
{
    void Report(object sender);
}

// ObservableItemList.Watchers, in the shape of its HandlerCollection / ObserverCollection.
internal class WatcherCollection : CollectionBase
{
    public void Add(IClearWatcher watcher)
    {
        List.Add(watcher);
    }

    public void Remove(IClearWatcher watcher)
    {
        List.Remove(watcher);
    }
}
