/*
 * Two item kinds; Normal is zero, so default(ItemType) yields Normal.
 */
namespace Model
{
    public enum ItemType
    {
        Normal,
        Incredible
    }
}
