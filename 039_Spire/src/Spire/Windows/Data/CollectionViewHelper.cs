/*
 * Turns a non-generic sequence into a typed, change-tracking copy that code expecting
 * IEnumerable<T> can use. ToTrackedItemsOfType returns generic sources unchanged and takes the
 * element type from its argument or from the first non-null item. It then dispatches on the
 * source's interface: binding lists, list sources, plain lists, collection views and other
 * sequences are unwrapped or copied into an ObservableBindingList of that type. Where the source
 * raises change events, the copy is bound to it after copying. IsGenericType relies on
 * FindGenericInterface, and CollectNodes and MakeGenericObject support the copying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml;

namespace Spire.Windows.Data
{
    public static class CollectionViewHelper
    {
        /// <summary>
        /// Passing a null type leaves the element type to be chosen from the first non-null item.
        /// </summary>
        internal static IEnumerable ToTrackedItems(this IEnumerable enumerable) { return ToTrackedItemsOfType(enumerable, null); }

        internal static IEnumerable ToTrackedItemsOfType(this IEnumerable enumerable, Type type)
        {
            if (enumerable == null) { return null; }
            // A source that already implements IEnumerable<T>, such as a List<int>, is returned as
            // is, with no copy and no tracking.
            if (enumerable.IsGenericType()) { return enumerable; }

            if (type == null)
            {
                // Without an explicit type, the first non-null item's runtime type decides the element type
                // of the whole copy, so later items of another type must be assignable to it.
                var enumerator = enumerable.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current == null) { continue; }
                    type = enumerator.Current.GetType();
                    break;
                }

                // Only a source with no non-null item reaches here; an XmlElement is then flattened into its node
                // chain instead of its children.
                if (type == null)
                {
                    if (enumerable is XmlElement)
                    {
                        IList nodes = new List<XmlNode>();
                        CollectNodes(enumerable as XmlElement, ref nodes);
                        return nodes;
                    }

                    // An empty or all-null source that is not an XmlElement yields null rather
                    // than an empty list.
                    return null;
                }
            }

            IList result = null;

            // IBindingList extends IList, so this test must come before the IList branch, or
            // binding lists would be bound as plain collections.
            if (enumerable is IBindingList)
            {
                var bindingList = enumerable as IBindingList;
                CopyToTrackedList(enumerable, type, ref result);

                var resultBinding = result as ICollectionChangeSource;
                resultBinding.BindBindingList(bindingList);

                return result;
            }

            // Items are copied from the list the source exposes through GetList, and no change
            // binding is set up for this case.
            if (enumerable is IListSource)
            {
                var listSource = enumerable as IListSource;
                enumerable = listSource.GetList();
                CopyToTrackedList(enumerable, type, ref result);
                return result;
            }

            if (enumerable is IList)
            {
                CopyToTrackedList(enumerable, type, ref result);

                if (enumerable is INotifyCollectionChanged)
                {
                    var notifyChanged = enumerable as INotifyCollectionChanged;
                    var resultNotify = result as ICollectionChangeSource;

                    resultNotify.BindCollection(notifyChanged);
                }

                return result;
            }

            // The copy is built from the view's SourceCollection, and any binding is made to that
            // source rather than to the view itself.
            if (enumerable is ICollectionView)
            {
                var collectionView = enumerable as ICollectionView;

                enumerable = collectionView.SourceCollection;
                CopyToTrackedList(enumerable, type, ref result);

                if (enumerable is INotifyCollectionChanged)
                {
                    var notifyChanged = enumerable as INotifyCollectionChanged;
                    var resultNotify = result as ICollectionChangeSource;

                    resultNotify.BindCollection(notifyChanged);
                }

                return result;
            }

            CopyToTrackedList(enumerable, type, ref result);
            return result;
        }

        /// <summary>
        /// Returns true when the runtime type is or implements a constructed IEnumerable&lt;T&gt;.
        /// For example, a List&lt;int&gt; gives true through its IEnumerable&lt;int&gt; interface,
        /// while an ArrayList gives false. A null argument throws, since GetType is called on it.
        /// </summary>
        public static bool IsGenericType(this IEnumerable itemsSource)
        {
            var genericType = FindGenericInterface(typeof(IEnumerable<>), itemsSource.GetType());
            if (genericType == null) { return false; }

            return true;
        }

        /// <summary>
        /// Returns the constructed form of the open generic type found on the type, its interfaces
        /// or its base chain, or null if none is found. Reaching object ends the search. For an
        /// interface target, each interface from GetInterfaces is searched recursively; because an
        /// interface's BaseType is null, each recursive call checks just that one interface.
        /// </summary>
        internal static Type FindGenericInterface(Type genericInterfaceType, Type type)
        {
            while (type != null)
            {
                if (type == (typeof(object))) { return null; }

                if (type.IsGenericType)
                {
                    if (type.GetGenericTypeDefinition() == genericInterfaceType)
                    {
                        return type;
                    }
                }

                if (genericInterfaceType.IsInterface)
                {
                    var interfaces = type.GetInterfaces();
                    for (int i = 0; i < interfaces.Length; i++)
                    {
                        var intf = interfaces[i];

                        var tmp = FindGenericInterface(genericInterfaceType, intf);
                        if (tmp != null)
                        {
                            return tmp;
                        }
                    }
                }

                type = type.BaseType;
            }

            return null;
        }

        /// <summary>
        /// The element type comes from the caller, and items are added through the non-generic
        /// IList.Add in enumeration order.
        /// </summary>
        private static void CopyToTrackedList(IEnumerable enumerable, Type type, ref IList result)
        {
            var enumerator = enumerable.GetEnumerator();
            // Each call replaces result with a new list, and MakeGenericObject is passed no
            // constructor arguments here.
            result = MakeGenericObject(typeof(ObservableBindingList<>), type);
            while (enumerator.MoveNext())
            {
                result.Add(enumerator.Current);
            }
        }

        /// <summary>
        /// Adds the node and then, by recursing on NextSibling, every following sibling; the loop
        /// body runs at most once because of the break. Child nodes are not visited.
        /// </summary>
        private static void CollectNodes(XmlNode node, ref IList enumerable)
        {
            var curNode = node;
            while (curNode != null)
            {
                enumerable.Add(curNode);
                CollectNodes(curNode.NextSibling, ref enumerable);
                break;
            }
        }

        private static IList MakeGenericObject(Type baseType, Type type, params object[] args)
        {
            // For ObservableBindingList<> and string this builds ObservableBindingList<string>,
            // and Activator then picks a constructor that matches args.
            var newType = baseType.MakeGenericType(new Type[] { type });
            return (IList)Activator.CreateInstance(newType, args);
        }
    }
}
