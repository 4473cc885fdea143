/*
 * Defines eight pet view angles, followed by a Count member.
 */
namespace UI
{
    public enum PetViewPoint
    {
        Front,
        Quarter,
        Side,
        Three,
        Back,
        ThreeReverse,
        SideReverse,
        QuarterReverse,
        /// <summary>
        /// Count has the value 8, the number of view angles above it.
        /// </summary>
        Count
    }
}
