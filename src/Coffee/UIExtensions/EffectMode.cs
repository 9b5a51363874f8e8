namespace Coffee.UIExtensions
{
    /// <summary>
    /// Effect mode.
    /// </summary>
    public enum EffectMode
    {
        /// <summary>
        /// None is 0, so an unset effect mode applies no effect.
        /// </summary>
        None,
        Grayscale,
        Sepia,
        Nega,
        Pixel,
    }
}
