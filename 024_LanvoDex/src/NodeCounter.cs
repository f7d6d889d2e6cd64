/// <summary>
/// Tallies two kinds of counts on shared counters that only ResetCounters clears. Process counts
/// the characters of a text line, while the Visit methods walk a document or project tree by
/// calling Accept on each child so that group and folder nodes add to the totals. The getters read
/// the running totals.
/// </summary>
internal class NodeCounter : ContentWriter3
{
    private int classCount;
    private int sectionCount;
    private int keyCount;
    private int commentCount;
    private int blankCount;
    private int errorCount;

    /// <summary>
    /// Every total keeps growing across Process and Visit calls until this zeroes all six counters.
    /// </summary>
    internal void ResetCounters()
    {
        classCount = 0;
        sectionCount = 0;
        keyCount = 0;
        commentCount = 0;
        blankCount = 0;
        errorCount = 0;
    }

    internal int ClassCount
    {
        get { return classCount; }
    }

    internal int SectionCount
    {
        get { return sectionCount; }
    }

    internal int KeyCount
    {
        get { return keyCount; }
    }

    internal int CommentCount
    {
        get { return commentCount; }
    }

    internal int BlankCount
    {
        get { return blankCount; }
    }

    internal int ErrorCount
    {
        get { return errorCount; }
    }

    public void Process(TextLine line)
    {
        CountText(line);
    }

    void ContentWriter3.Process(TextLine line)
    {
        this.Process(line);
    }

    /// <summary>
    /// Scans the line one character at a time. A space adds to errorCount, a carriage return adds
    /// to keyCount, and a tab adds nothing. Any other character adds to blankCount, and also to
    /// commentCount when it starts the line or follows whitespace. For example, "ab c" gives
    /// blankCount 3, commentCount 2 and errorCount 1.
    /// </summary>
    private void CountText(TextLine line)
    {
        // Null or empty text changes no counter.
        if (string.IsNullOrEmpty(line.GetText()))
        {
            return;
        }

        bool inWhitespace = true;
        string text = line.GetText();
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (ch == ' ')
            {
                inWhitespace = true;
                errorCount++;
            }
            else if (ch == '\t')
            {
                inWhitespace = true;
            }
            else if (ch == '\r')
            {
                inWhitespace = true;
                keyCount++;
            }
            else
            {
                if (inWhitespace)
                {
                    commentCount++;
                    inWhitespace = false;
                }
                blankCount++;
            }
        }
    }

    /// <summary>
    /// The document, its cells and its entries add nothing themselves; only the targets reached
    /// through Accept can count.
    /// </summary>
    public void VisitDocument(IDocument document)
    {
        foreach (CellNode cell in document.Children())
        {
            foreach (IEntry entry in cell.Entries())
            {
                foreach (IVisitorTarget target in entry.Targets())
                {
                    target.Accept(this);
                }
            }
        }
    }

    public void VisitToken(IReportable token)
    {
    }

    /// <summary>
    /// The group counts before its items, so each nested group adds one.
    /// </summary>
    public void VisitGroup(IGroup group)
    {
        classCount++;
        foreach (IVisitorTarget target in group.Items())
        {
            target.Accept(this);
        }
    }

    /// <summary>
    /// A file adds no count of its own.
    /// </summary>
    public void VisitFile(IFile file)
    {
        foreach (IGroup group in file.Groups())
        {
            group.Accept(this);
        }
    }

    public void VisitFolder(IFolder folder)
    {
        sectionCount++;
        foreach (IVisitorTarget target in folder.Items())
        {
            target.Accept(this);
        }
    }

    public void VisitProject(IProject project)
    {
        foreach (IFolder folder in project.Folders())
        {
            folder.Accept(this);
            // Runs after the folder's whole subtree is visited. This counter also takes carriage
            // returns from CountText.
            keyCount++;
        }
    }
}
