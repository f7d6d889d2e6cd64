/// <summary>
/// Stores one Quantity, starting from Quantity.afav(1.0), and builds each result by wrapping the
/// stored quantity's afav() output in a QuantityWrapper.
/// </summary>
internal class QuantityHolder : ValueBase {
	private Quantity quantity;

	public Quantity GetQuantity() {
		return this.quantity;
	}

	public void SetQuantity(Quantity value) {
		this.quantity = value;
	}

	public override QuantityResult CreateResult() {
		QuantityWrapper result = new QuantityWrapper(this.quantity.afav());
		return result;
	}

	public QuantityHolder()
		: base() {
		// Gives a new holder a value before any SetQuantity call, since CreateResult reads it.
		this.quantity = Quantity.afav(1.0);
	}
}
