/// <summary>
/// A tree node whose rank is fixed at construction and that always reports not ready.
/// </summary>
internal class RankedNode : TreeNode {
    private int rank;

    internal RankedNode(int id, int rank) : base(id) {
        this.rank = rank;
    }

    internal override bool IsReady() {
        return false;
    }

    internal override int Rank() {
        return rank;
    }
}
