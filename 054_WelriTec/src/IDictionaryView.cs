// IDictionaryView (ObjectSet's and the out KeyedObjectSet's interface, ShapeZOrderWriter.Context, the return
// of the wrap helpers NullSafe/ValueHelper) is the object-set interface IObjectCollection.cs (Add/Contains/Remove over an
// enumeration; NullableWrapper, the third rendering of those helpers, returns it by that name): one interface.
global using IDictionaryView = IObjectCollection;
