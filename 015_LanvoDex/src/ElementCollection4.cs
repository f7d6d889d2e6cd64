using System;
using System.Collections;

internal class ElementCollection4
{
    /// <summary>
    /// The list of pages.
    /// </summary>
    private ArrayList pages;

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection4"/> class.
    /// </summary>
    public ElementCollection4()
    {
        // Create the page list.
        pages = new ArrayList();
    }

    /// <summary>
    /// Adds a page to the page list, merging it with the pages it intersects.
    /// </summary>
    /// <param name="page">Page to add.</param>
    public void AddElement(Dimensions2 page)
    {
        int error = 3;

        if (page == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", error));

        // Retrieve the pages that need to be removed.
        Dimensions2[] pagesToRemove = GetIntersecting(page);

        // Merge the new page with the pages it replaces.
        Dimensions2 merged = MergePages(pagesToRemove, page);

        // Add the page.
        this.pages.Add(merged);

        // Remove the obsolete pages.
        RemovePages(pagesToRemove);
    }

    /// <summary>
    /// Gets the offset of the page found on the specified location.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <returns>Offset of the page found on the specified location, or the location itself if none is found.</returns>
    public float ComputeOffset(float location)
    {
        int error = 9;

        // Store the original location.
        float original = location;

        // Create a point at the location.
        Dimensions2 point = new Dimensions2(location, 1);

        // Find the pages at the location.
        Dimensions2[] pages = this.GetIntersecting(point);

        // Check if a page has been found.
        if (pages != null && pages.Length == 1)
            return pages[0].Width() - 1;
        else if (pages != null && pages.Length > 1)
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", error));

        return original;
    }

    /// <summary>
    /// Gets the extent of the page found on the specified location.
    /// </summary>
    /// <param name="location">Location where the page must be found.</param>
    /// <returns>Extent of the page found on the specified location, or the location itself if none is found.</returns>
    internal float ComputeExtent( float location )
    {
        int error = 14;

        float pos = location;

        // Create a point at the location.
        Dimensions2 point = new Dimensions2( pos, 1 );

        // Find all of the pages at the location.
        Dimensions2[] pages = GetIntersecting( point );

        // Check if there is a page at the specified position.
        if ( pages == null )
            return 0;
        if ( pages.Length > 1 )
            throw new InvalidOperationException( LanvoDex.Actions.PdfNamedAction.b( "", error ) );
        if ( pages.Length == 1 )
            return pages[0].Width();

        return pos;
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Reset()
    {
        // Remove all pages from the list.
        pages.Clear();
    }

    /// <summary>
    /// Gets the list of pages inside a rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    /// <returns>List of pages.</returns>
    private Dimensions2[] GetIntersecting(Dimensions2 rectangle)
    {
        // Check if the rectangle is not null.
        if (rectangle == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b( "", 14 ));

        // Create the list of pages.
        ArrayList found = new ArrayList();

        // Browse through the pages.
        for (int i = 0; i < pages.Count; i++)
        {
            // Retrieve the page position.
            Dimensions2 pagePosition = (Dimensions2)this.pages[i];

            // Check if the page intersects with the specified rectangle.
            if (rectangle.IntersectsWith(pagePosition))
                found.Add(pagePosition);
        }

        return (Dimensions2[])found.ToArray( typeof(Dimensions2) );
    }

    /// <summary>
    /// Removes the specified page.
    /// </summary>
    /// <param name="page">The page to remove.</param>
    private void RemovePage(Dimensions2 page)
    {
        if (page == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b( "", 4 ));

        pages.Remove(page);
    }

    /// <summary>
    /// Removes all of the specified pages.
    /// </summary>
    /// <param name="pagesToRemove">Pages to remove.</param>
    private void RemovePages(Dimensions2[] pagesToRemove)
    {
        int error = 18;

        if (pagesToRemove == null)
            throw new ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b( "", error ) );

        // Remove all of the pages.
        for (int i = 0; i < pagesToRemove.Length; i++)
        {
            Dimensions2 page = pagesToRemove[i];

            pages.Remove(page);
        }
    }

    /// <summary>
    /// Merges the new page with the intersecting pages.
    /// </summary>
    /// <param name="pagesToRemove">The pages to remove.</param>
    /// <param name="page">The page to add.</param>
    /// <returns>The merged page.</returns>
    private Dimensions2 MergePages(Dimensions2[] pagesToRemove, Dimensions2 page)
    {
        int error = 13;

        if (pagesToRemove == null)
            throw new ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b( "", error ) );

        if (page == null)
            throw new ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b( "", error ) );

        // Browse through the pages.
        for (int i = 0; i < pagesToRemove.Length; i++)
        {
            Dimensions2 pageToRemove = pagesToRemove[i];

            // Merge the blank space.
            if (page.IntersectsWith(pageToRemove))
                page = Dimensions2.Union(page, pageToRemove);
        }

        return page;
    }
}
