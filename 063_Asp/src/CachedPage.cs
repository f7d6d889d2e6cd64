/*
 * Holds a page's text under a fixed key; Data stays writable so PageCache can clear it to null
 * when the page expires.
 */
using System.Runtime.CompilerServices;
internal class CachedPage {

    private string _Name;
    private string _Content;

    internal CachedPage(string name, string file) {
        this._Name = name;
        this._Content = file;
    }

    internal string Key {
        get {
            return this._Name;
        }
    }

    internal string Data {
        get {
            return this._Content;
        }
        set {
            this._Content = value;
        }
    }
}
