/*
 * Enumerates sprite sheets in looks, store and pets groups, plus UI.
 */
namespace Utils.Sprites
{
    public enum Sheet
    {
        /// <summary>
        /// Looks sheets take values 0 through 7.
        /// </summary>
        Looks_Tops,
        Looks_Bottoms,
        Looks_Hats,
        Looks_Shoes,
        Looks_SuperTops,
        Looks_SuperBottoms,
        Looks_SuperHats,
        Looks_SuperShoes,

        /// <summary>
        /// Store sheets take values 8 through 12.
        /// </summary>
        Store_Food,
        Store_Looks,
        Store_SuperLooks,
        Store_Moves,
        Store_SuperMoves,

        /// <summary>
        /// Pet sheets take values 13 through 19, and UI is 20.
        /// </summary>
        Pets_Bear,
        Pets_Chimp,
        Pets_Cat,
        Pets_Parrot,
        Pets_Dog,
        Pets_Tiger,
        Pets_Bunny,

        UI
    }
}
