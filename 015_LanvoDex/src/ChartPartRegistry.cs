/*
 * Keeps chart parts in a hashtable keyed by id. Every part created here shares one factory.
 * Defaults is a Buffer created on first read.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using System.Collections;

internal class ChartPartRegistry
{
    private readonly ChartPartFactory factory = new ChartPartFactory();
    private readonly Hashtable parts = new Hashtable();
    Buffer defaults;

    internal ChartPartFactory Factory
    {
        get { return factory; }
    }

    public Buffer Defaults
    {
        get
        {
            if (this.defaults == null)
                this.defaults = new Buffer();

            return this.defaults;
        }
    }

    /// <summary>
    /// Overwrites any part already stored under the same id.
    /// </summary>
    internal void Register(ChartPart part)
    {
        this.parts[part.Id] = part;
    }

    /// <summary>
    /// A Hashtable indexer yields null for a missing key, so a new part is built with the shared
    /// factory, given the id and stored. Later calls with that id return the same instance.
    /// </summary>
    internal ChartPart GetOrCreate(int id)
    {
        if (this.parts[id] == null)
        {
            ChartPart part = new ChartPart(this.factory);
            part.SetId(id);
            this.parts[id] = part;
        }

        return (ChartPart)this.parts[id];
    }
}
