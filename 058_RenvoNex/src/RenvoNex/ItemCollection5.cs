/*
 * Declares a sealed, otherwise empty list type that holds VTimeZone items.
 */
using RenvoNex;
using System.Collections.ObjectModel;

namespace RenvoNex
{
    sealed class ItemCollection5 : System.Collections.ObjectModel.Collection<VTimeZone>
    {

    }
}
