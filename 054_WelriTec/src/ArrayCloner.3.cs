/// <summary>
/// Makes copies of arrays, a sorted list, dictionaries and a stream. The int, ushort, string and
/// byte arrays are copied element by element, so the new array shares each element value or
/// reference with the source. The object array and the generic dictionary also call Clone on any
/// element, key or value that implements ICloneable, and keep every other one as the same
/// reference. A null argument returns null for the array, cloneable and sorted-list methods, but
/// both dictionary overloads throw ArgumentNullException instead.
/// </summary>
internal sealed class ArrayCloner {
    public static int[] CloneIntArray(int[] original) {
        if (original == null) {
            return null;
        }

        int length = original.Length;
        int[] clone = new int[length];
        for (int i = 0; i < length; i++) {
            clone[i] = original[i];
        }

        return clone;
    }

    public static ushort[] CloneUShortArray(ushort[] original) {
        if (original == null) {
            return null;
        }

        int length = original.Length;
        ushort[] clone = new ushort[length];
        for (int i = 0; i < length; i++) {
            clone[i] = original[i];
        }

        return clone;
    }

    public static string[] CloneStringArray(string[] original) {
        if (original == null) {
            return null;
        }

        int length = original.Length;
        string[] clone = new string[length];
        for (int i = 0; i < length; i++) {
            // Only the string references are copied. Strings are immutable, so the clone still
            // can't be changed through the source.
            clone[i] = original[i];
        }

        return clone;
    }

    public static object[] CloneObjectArray(object[] original) {
        if (original == null) {
            return null;
        }

        int length = original.Length;
        object[] clone = new object[length];
        for (int i = 0; i < length; i++) {
            object element = original[i];
            // Elements that don't implement ICloneable, null among them, land in the clone as the
            // same reference. How deep a Clone goes is up to each element's own implementation.
            System.ICloneable cloneable = element as System.ICloneable;
            if (cloneable != null) {
                element = cloneable.Clone();
            }

            clone[i] = element;
        }

        return clone;
    }

    public static object CloneCloneable(System.ICloneable original) {
        if (original == null) {
            return null;
        }

        return original.Clone();
    }

    public static System.Collections.Generic.SortedList<int, int> CloneSortedList(System.Collections.Generic.SortedList<int, int> original) {
        if (original == null) {
            return null;
        }

        int count = original.Count;
        // The capacity is set to the source count so the list doesn't have to regrow while it is
        // filled.
        System.Collections.Generic.SortedList<int, int> clone = new System.Collections.Generic.SortedList<int, int>(count);
        System.Collections.Generic.IList<int> keys = original.Keys;
        System.Collections.Generic.IList<int> values = original.Values;
        for (int i = 0; i < count; i++) {
            // The keys come from a sorted list, so they are unique and in ascending order. Each
            // Add then appends at the end and can't throw for a duplicate key.
            clone.Add(keys[i], values[i]);
        }

        return clone;
    }

    public static byte[] CloneByteArray(byte[] original) {
        if (original == null) {
            return null;
        }

        int length = original.Length;
        byte[] clone = new byte[length];
        for (int i = 0; i < length; i++) {
            clone[i] = original[i];
        }

        return clone;
    }

    public static System.Collections.Generic.Dictionary<T0, T1> CloneDictionary<T0, T1>(System.Collections.Generic.Dictionary<T0, T1> original) {
        if (original == null) {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 8));
        }

        // The new dictionary gets the source's count as its capacity but is built with the default
        // equality comparer for T0, not the source's comparer.
        System.Collections.Generic.Dictionary<T0, T1> clone = new System.Collections.Generic.Dictionary<T0, T1>(original.Count);
        foreach (System.Collections.Generic.KeyValuePair<T0, T1> kv in original) {
            T1 value = kv.Value;
            System.ICloneable clonableValue = value as System.ICloneable;
            if (clonableValue != null) {
                // The cast throws InvalidCastException if Clone returns an object that isn't a T1.
                value = (T1) clonableValue.Clone();
            }

            T0 key = kv.Key;
            System.ICloneable clonableKey = key as System.ICloneable;
            if (clonableKey != null) {
                // Add throws ArgumentException if two cloned keys compare equal under the clone's
                // comparer.
                key = (T0) clonableKey.Clone();
            }

            clone.Add(key, value);
        }

        return clone;
    }

    public static System.Collections.Generic.Dictionary<int, int> CloneDictionary(System.Collections.Generic.Dictionary<int, int> original) {
        if (original == null) {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 7));
        }

        // For a Dictionary<int, int> argument, overload resolution picks this non-generic overload
        // over the generic one. It copies the pairs as they are, with no capacity preset.
        System.Collections.Generic.Dictionary<int, int> clone = new System.Collections.Generic.Dictionary<int, int>();
        foreach (System.Collections.Generic.KeyValuePair<int, int> pair in original) {
            clone.Add(pair.Key, pair.Value);
        }

        return clone;
    }

    public static System.IO.Stream CloneStream(System.IO.Stream original) {
        // There is no null check here, so a null argument gets whatever StreamHelper.ylz does with
        // it.
        return StreamHelper.ylz(original);
    }
}
