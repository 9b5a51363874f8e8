using UnityEngine;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Color mode.
    /// </summary>
    public enum ColorMode
    {
        /// <summary>
        /// Multiply is first and so 0, which makes it the colour mode of an unset value.
        /// </summary>
        Multiply,
        Fill,
        Add,
        Subtract,
    }
}
