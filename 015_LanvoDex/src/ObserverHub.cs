/*
 * Keeps a list of value setters with no duplicates or nulls and passes each notification to all of
 * them in the order they were added.
 */
using System.Collections;

internal class ObserverHub : IVisitor {
    private readonly ArrayList observers = new ArrayList();

    public void AddObserver(IValueSetter observer) {
        if (this.observers.Contains(observer)) {
            return;
        }
        if (observer == null) {
            return;
        }
        observers.Add(observer);
    }

    public void RemoveObserver(IValueSetter observer) {
        if (observer == null) {
            return;
        }
        this.observers.Remove(observer);
    }

    public void Notify(object sender, string value) {
        foreach (IValueSetter observer in observers) {
            // A throwing observer is ignored so the others still get the value; adding or removing
            // observers from inside SetValue breaks the enumeration, which is outside this catch.
            try {
                observer.SetValue(sender, value);
            } catch { }
        }
    }
}
