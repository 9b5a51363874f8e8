/*
 * An Image whose material override inverts masking. It recomputes the stencil depth when flagged.
 * If the image sits under masks and has no active Mask of its own, it swaps in a stencil material
 * that draws only where the stencil does not equal the mask bits, so the graphic shows outside the
 * masked area.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class ImageComponent : Image
{
    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        var toUse = baseMaterial;

        if (m_ShouldRecalculateStencil)
        {
            var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
            m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
            m_ShouldRecalculateStencil = false;
        }
        var mask = GetComponent<Mask>();
        if (m_StencilValue > 0)
        {
            if (mask == null || !mask.IsActive())
            {
                // At depth 2 the reference and read mask are (1 << 2) - 1 = 3, so pixels whose
                // stencil equals 3 are skipped.
                var maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep,
                    CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                // Releases the previously cached material before replacing it, which keeps
                // StencilMaterial's reference counts balanced.
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                toUse = m_MaskMaterial;
            }
        }

        return toUse;
    }
}
