/*
 * Named store of string values, looked up by index, byte key or string key.
 */
using System.Collections;
using System.IO;

internal interface IValueStore
{
    string Get(int index);
    string Get(byte[] key);
    string Get(string key);
    ArrayList Entries();
    ValueStoreRoot Root();
    string Name();
    string Path();
    bool IsEmpty();
}
