using WelriTec.Formatting;

/// <summary>
/// Defines a method that applies a property to a paragraph/character/style/table.
/// </summary>
internal interface IAttributeApplier
{
    // Methods
    /// <summary>
    /// Applies a property to a paragraph/character/style/table.
    /// </summary>
    /// <param name="atr">The object containing the property to apply.</param>
    /// <param name="sprm">The SPRM of the property.</param>
    /// <param name="operand">The operand of the SPRM.</param>
    void Apply(AttrCollection atr, int sprm, object operand);
}
