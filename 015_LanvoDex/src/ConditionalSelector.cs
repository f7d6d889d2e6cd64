/// <summary>
/// Returns whenPositive only when condition is strictly above zero; zero, negatives and NaN give
/// otherwise.
/// </summary>
internal class ConditionalSelector : IBlend {
    public double __n5feceb66ffc86f38d952786c(double condition, double whenPositive, double otherwise) {
        return !(condition > 0.0) ? otherwise : whenPositive;
    }
}
