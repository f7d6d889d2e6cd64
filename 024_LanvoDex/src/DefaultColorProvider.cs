/*
 * Returns one fixed ArgbColor for any input and keeps no state, so a fresh instance acts like the
 * original.
 */
using __ft7bbe53256ad16afdf5a636fe141e115e;
using __ft586732abac0e33eec97b977adeccee7f;
using __ft6d52a63c9d58edb197486818096b369d;

internal class DefaultColorProvider : spr2346, spr2154 {
    public override void __n5feceb66ffc86f38d952786c(spr355 A_0)
    {
    }

    public override spr2346 __n5feceb66ffc86f38d952786c()
    {
        return new DefaultColorProvider();
    }

    public override ArgbColor __n5feceb66ffc86f38d952786c(spr667 A_0)
    {
        // A_0 is never read.
        return ArgbColor.spi;
    }
}
