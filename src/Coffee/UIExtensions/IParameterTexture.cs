using UnityEngine;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Parameter texture.
    /// </summary>
	public interface IParameterTexture
	{
        /// <summary>
        /// Parameter index.
        /// </summary>
        int parameterIndex { get; set; }
	}
}
