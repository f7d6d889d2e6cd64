/*
 * Holds a text frame's content, style and an ordered item list. FirstItemFormat reads through the
 * first item, and an empty list first gets a new sprᬦ added so that an item exists to read.
 */
using system = System;

internal class ChartTextFrame {
    private readonly system.Collections.ArrayList items = new System.Collections.ArrayList();

    private sprᤍ content;

    private sprᣨ style;

    public sprᤍ Content()
        {
            return this.content;
        }

    public void SetContent(sprᤍ A_0)
        {
            this.content = A_0;
        }

    public sprᣨ Style()
        {
            return this.style;
        }

    public void SetStyle(sprᣨ A_0)
        {
            this.style = A_0;
        }

    public sprᳶ FirstItemFormat()
        {
            return this.FirstItem().ᜂ().ᜈ();
        }

    private sprᬦ FirstItem()
        {
            if (this.items.Count == 0)
            {
                this.AddItem(new sprᬦ());
            }
            return (sprᬦ)this.items[0];
        }

    /// <summary>
    /// Appends without checks; the first item added is the one FirstItemFormat reads.
    /// </summary>
    public void AddItem(sprᬦ A_0)
        {
            this.items.Add(A_0);
        }
}
