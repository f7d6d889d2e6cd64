internal class MathOperations : MathBase {
    public double Max(double first, double second) {
        if (!(first > second)) {
            return second;
        }
        return first;
    }
}
