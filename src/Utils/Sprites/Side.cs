/*
 * Lists None, Left and Right, then seven pets valued 3 through 9.
 */
namespace Utils.Sprites
{
    public enum Side
    {
        None,
        Left,
        Right,

        Bear,
        Bunny,
        Cat,
        Chimp,
        Dog,
        Parrot,
        Tiger
    }
}
