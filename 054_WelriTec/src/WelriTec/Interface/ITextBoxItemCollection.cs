using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

namespace WelriTec.Interface
{
    /// <summary>
    /// Indexed collection of text boxes where Add returns the index of the added box. It does not
    /// derive from ICollectionBase.
    /// </summary>
    public interface ITextBoxItemCollection
    {
        /// <summary>
        /// Gets the <see cref="WelriTec.Documents.TextBox"/> with the specified index.
        /// </summary>
        ITextBox this[int index] { get; }

        /// <summary>
        /// Adds the specified textbox.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <returns>The index of the added textbox.</returns>
        int Add(ITextBox textBox);
    }
}
