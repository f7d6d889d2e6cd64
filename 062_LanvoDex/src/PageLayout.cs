/*
 * Holds six sprើ collections, for blocks, lines, words, columns, rows and cells, and serializes
 * them as one record. The record is a leading byte that must be 24, followed by each collection in
 * that fixed order. Read and Write override spr័ members and hand each collection's bytes to its ᜉ
 * overload, so both methods must keep the same order for a written record to read back.
 */
using System;
using System.IO;

internal class PageLayout : spr័
{
    /// <summary>
    /// Each field starts as a new sprើ, so Read and Write have an instance to call on even if no
    /// setter has run.
    /// </summary>
    private sprើ blocks = new sprើ();

    private sprើ lines = new sprើ();

    private sprើ words = new sprើ();

    private sprើ columns = new sprើ();

    private sprើ rows = new sprើ();

    private sprើ cells = new sprើ();

    [System.Runtime.CompilerServices.SpecialName]
    internal sprើ Blocks()
    {
        return this.blocks;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Blocks(sprើ A_0)
    {
        this.blocks = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprើ Lines()
    {
        return this.lines;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Lines(sprើ A_0)
    {
        this.lines = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprើ Words()
    {
        return this.words;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Words(sprើ A_0)
    {
        this.words = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprើ Columns()
    {
        return this.columns;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Columns(sprើ A_0)
    {
        this.columns = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprើ Rows()
    {
        return this.rows;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Rows(sprើ A_0)
    {
        this.rows = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprើ Cells()
    {
        return this.cells;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Cells(sprើ A_0)
    {
        this.cells = A_0;
    }

    protected override void Read(BinaryReader A_0)
    {
        // A mismatched first byte throws before any collection is read, so the existing
        // collections are left untouched.
        if (sprḔ.ReadByte(A_0) != 24)
        {
            throw new Exception("");
        }
        this.Blocks().ᜉ(A_0);
        this.Lines().ᜉ(A_0);
        this.Words().ᜉ(A_0);
        this.Columns().ᜉ(A_0);
        this.Rows().ᜉ(A_0);
        this.Cells().ᜉ(A_0);
    }

    protected override void Write(BinaryWriter A_0)
    {
        // Writes the same byte that Read checks, then the collections in the order Read expects.
        sprḔ.WriteByte(A_0, 24);
        this.Blocks().ᜉ(A_0);
        this.Lines().ᜉ(A_0);
        this.Words().ᜉ(A_0);
        this.Columns().ᜉ(A_0);
        this.Rows().ᜉ(A_0);
        this.Cells().ᜉ(A_0);
    }
}
