namespace Utils.Sprites
{
    public enum Layer
    {
        // Common layers (for non Pet atlases)
        Main,
        Alt,
        None,

        // Pet atlas layers
        Closed,
        /// <summary>
        /// Pet layers continue the common range, so Closed is 3 and Happy is 4.
        /// </summary>
        Happy,
        Sad,
        Neutral,
        Excited,
        NA
    }
}
