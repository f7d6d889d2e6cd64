/*
 * Before running the base parse, the code adds IntBox.Zero to the target set if it is absent. It
 * then asks the source for the dependencies of every key already in the target and adds those not
 * yet present. Only one level is followed, so dependencies of newly added keys are not looked up.
 */
using System;

internal class ResourceWalker : ActionWriter {
  public override void Parse() {
    SyncedProxy proxy = (SyncedProxy) this.context;
    if (!proxy.Target().Contains(IntBox.Zero))
      proxy.Target().Add(IntBox.Zero);
    ObservableItemList dependencies = new ObservableItemList();
    ObservableItemList pending = new ObservableItemList();
    foreach (EquatableKey key in proxy.Target()) {
      dependencies.Clear();
      ((IDependencySource) proxy.Source()).GetDependencies(key, dependencies);
      if (dependencies.Count() > 0) {
        foreach (EquatableKey dependency in dependencies) {
          // The pending list keeps each new dependency once, even when several keys share it.
          if (!proxy.Target().Contains(dependency) && !pending.Contains(dependency))
            pending.Add(dependency);
        }
      }
    }
    // Additions wait until the scan of the target is finished, so the collection is not changed
    // while it is being enumerated.
    foreach (EquatableKey key in pending) {
      if (!proxy.Target().Contains(key))
        proxy.Target().Add(key);
    }
    base.Parse();
  }
}
