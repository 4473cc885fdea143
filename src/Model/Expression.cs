/*
 * Defines five expression values, declared from Excited through Asleep.
 */
namespace Model
{
    public enum Expression
    {
        Excited,
        Happy,
        Neutral,
        Sad,
        Asleep
    }
}
