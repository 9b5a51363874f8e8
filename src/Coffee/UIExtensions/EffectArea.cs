namespace Coffee.UIExtensions
{
    /// <summary>
    /// Effect area.
    /// </summary>
    public enum EffectArea
    {
        /// <summary>
        /// RectTransform is first and so 0, which makes it the area of an unset value.
        /// </summary>
        RectTransform,
        Fit,
        Character,
    }
}
