/*
 * Pairs a key with an expiry time. PageCache keeps these in age-ordered linked lists and compares
 * Expiry with the clock to decide when that key's page or stream is dropped.
 */
using System;
using System.Runtime.CompilerServices;
internal class CacheEntry {

    private string key;

    private DateTime expiry;

    internal CacheEntry(string name, DateTime time) {
        this.key = name;
        this.expiry = time;
    }

    internal string Key {
        get {
            return this.key;
        }
        set {
            this.key = value;
        }
    }

    internal DateTime Expiry {
        get {
            return this.expiry;
        }
        set {
            this.expiry = value;
        }
    }
}
