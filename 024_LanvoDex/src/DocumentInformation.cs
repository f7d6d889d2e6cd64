/*
 * Holds a set of descriptive text fields, three timestamps and an spr274 options value as plain
 * mutable state. Every property is a direct get/set pass-through to its backing field, with no
 * validation, conversion or change notification, so callers read back exactly what they stored,
 * including null. The string fields start as null, each timestamp starts as DateTime.MinValue, and
 * options starts as a fresh spr274 built with false.
 */
using System;

internal class DocumentInformation {
    private string title;

    private string author;

    private string subject;

    private string keywords;

    private string creator;

    private string producer;

    private string path;

    private string label;

    private string note;

    private string tag;

    /// <summary>
    /// Starting at DateTime.MinValue lets a reader tell a never-assigned timestamp apart from a
    /// real one by comparing against it.
    /// </summary>
    private DateTime createdAt = DateTime.MinValue;

    /// <summary>
    /// Each instance builds its own spr274 here, so Options is never null unless a caller assigns
    /// null.
    /// </summary>
    private spr274 options = new spr274(false);

    private DateTime modifiedAt = DateTime.MinValue;

    private DateTime accessedAt = DateTime.MinValue;

    public string Title {
        get {
            return title;
        }
        set {
            title = value;
        }
    }

    public string Author {
        get {
            return author;
        }
        set {
            author = value;
        }
    }

    public string Subject {
        get {
            return subject;
        }
        set {
            subject = value;
        }
    }

    public string Keywords {
        get {
            return keywords;
        }
        set {
            keywords = value;
        }
    }

    public string Creator {
        get {
            return creator;
        }
        set {
            creator = value;
        }
    }

    public string Producer {
        get {
            return producer;
        }
        set {
            producer = value;
        }
    }

    public string Path {
        get {
            return path;
        }
        set {
            path = value;
        }
    }

    public string Label {
        get {
            return label;
        }
        set {
            label = value;
        }
    }

    public string Note {
        get {
            return note;
        }
        set {
            note = value;
        }
    }

    public string Tag {
        get {
            return tag;
        }
        set {
            tag = value;
        }
    }

    public DateTime ModifiedAt {
        get {
            return modifiedAt;
        }
        set {
            modifiedAt = value;
        }
    }

    public DateTime CreatedAt {
        get {
            return createdAt;
        }
        set {
            createdAt = value;
        }
    }

    public DateTime AccessedAt {
        get {
            return accessedAt;
        }
        set {
            accessedAt = value;
        }
    }

    public spr274 Options {
        get {
            return options;
        }
        set {
            options = value;
        }
    }
}
