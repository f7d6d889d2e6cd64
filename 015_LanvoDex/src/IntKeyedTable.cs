/*
 * Maps integer keys 1 through 48 to StyleEntry values in a Hashtable; reading an unset key falls
 * back to the nearest set key below it.
 */
using System;

internal class IntKeyedTable
{
    #region Fields (1)

    private readonly
    System.Collections.Hashtable _item = new System.Collections.Hashtable();
    #endregion Fields

    #region Indexers (1)

    internal
    StyleEntry
    this
    [
    int aKey
    ]
    {
    get
    {
    // Keys outside 1..48 throw ArgumentException on both get and set.
    if (aKey < 1) {
        throw new ArgumentException( "" );
        }
    else if (aKey > 48) {
        throw new ArgumentException( "" );
        }

    System.Object value = _item[aKey];

    // The scan keeps the last non-null hit, so with keys 1 and 5 set, key 9 returns entry 5; with
    // nothing at or below the key it returns null.
    if (value == null) {
        for (int i = 1; i <= aKey; i++) {
            if (_item[i] != null) {
                value = _item[i];
                }
            }
        }

    return (StyleEntry) value;
    }
    set
    {
    if (aKey < 1) {
        throw new ArgumentException( "" );
        }
    else if (aKey > 48) {
        throw new ArgumentException( "" );
        }

    _item[aKey] = value;
    }
    }
    #endregion Indexers
}
