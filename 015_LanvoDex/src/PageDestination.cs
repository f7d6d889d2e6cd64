/*
 * Holds a named destination with integer left, top, zoom and rotation values, built either from
 * separate arguments or from one space-separated string. Both constructors reject a name whose
 * first code from CMapRegistry.LookupCodes is zero, and Values, FirstValue and HasValues repeat
 * that lookup on every read.
 */
using System;

class PageDestination
{
    string name;
    int left;
    int top;
    int zoom;
    int rotation;

    public PageDestination(string name, int left, int top, int zoom, int rotation)
    {
        this.Name = name;
        if (this.FirstValue == 0)
            throw new ArgumentException("");
        this.Left = left;
        this.Top = top;
        this.Zoom = zoom;
        this.Rotation = rotation;
    }

    public PageDestination(string value)
    {
        // Splitting on single spaces means two adjacent spaces yield an empty part, and any parts
        // after the fifth are ignored.
        string[] parts = value.Split(new char[] { ' ' });
        if (parts.Length < 5)
            throw new ArgumentException("");
        this.Name = parts[0];
        if (this.FirstValue == 0)
            throw new ArgumentException(string.Format("", this.Name));
        // An empty part leaves its field at zero, so "A 10  2 0" gives Left 10, Top 0, Zoom 2 and
        // Rotation 0, while non-numeric text makes int.Parse throw.
        if (parts[1] != "")
            this.Left = int.Parse(parts[1]);
        if (parts[2] != "")
            this.Top = int.Parse(parts[2]);
        if (parts[3] != "")
            this.Zoom = int.Parse(parts[3]);
        if (parts[4] != "")
            this.Rotation = int.Parse(parts[4]);
    }

    public string Name
    {
        get { return this.name; }
        private set { this.name = value; }
    }

    public int Left
    {
        get { return this.left; }
        private set { this.left = value; }
    }

    public int Top
    {
        get { return this.top; }
        private set { this.top = value; }
    }

    public int Zoom
    {
        get { return this.zoom; }
        private set { this.zoom = value; }
    }

    public int Rotation
    {
        get { return this.rotation; }
        private set { this.rotation = value; }
    }

    public bool HasValues
    {
        get { return this.Values.Length > 0; }
    }

    public int FirstValue
    {
        get { return this.Values[0]; }
    }

    public int[] Values
    {
        get { return CMapRegistry.LookupCodes(this.Name); }
    }
}
