using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Shadow style.
    /// </summary>
    public enum ShadowStyle
    {
        /// <summary>
        /// None is 0, so an unset shadow style draws no shadow.
        /// </summary>
        None,
        Shadow,
        Outline,
        Outline8,
        Shadow3,
    }
}
