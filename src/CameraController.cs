/*
 * Applies a grey post-processing effect to the camera image, with grayWeight setting its strength;
 * the material is created on the first rendered frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float grayWeight = 0;
    private Material _effectMaterial;
    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (_effectMaterial == null)
        {
            _effectMaterial = new Material(Shader.Find("ElreRel/PostProcessing/GreyImageEffectShader"));
        }
        // The weight is pushed every frame, so changes to grayWeight show on the next frame.
        _effectMaterial.SetFloat("_Weight", grayWeight);
        Graphics.Blit(source, destination, _effectMaterial);
    }
}
