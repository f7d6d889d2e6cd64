namespace Spire.Designer
{
    /// <summary>
    /// Represents the method that will handle an events that are raised by the mouse.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="Spire.Designer.MouseDesignEventArgs"/> that contains the event data.</param>
    public delegate void MouseDesignerEventHandler(object sender, MouseDesignEventArgs e);
}
