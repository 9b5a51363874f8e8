using UnityEngine;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Blur mode.
    /// </summary>
    public enum BlurMode
    {
        /// <summary>
        /// None is first and so 0, which means a default BlurMode applies no blur.
        /// </summary>
        None,
        FastBlur,
        MediumBlur,
        DetailBlur,
    }
}
