/// <summary>
/// Factory whose override returns a new instance of its own class as the product, on each call.
/// </summary>
internal class ConcreteFactory : FactoryBase {
	public override Product __n5feceb66ffc86f38d952786c() {
		return new ConcreteFactory();
	}

	public ConcreteFactory() {
	}
}
