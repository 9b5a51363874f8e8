/*
 * A screen post effect that also runs in edit mode. Each frame, OnRenderImage copies ColorR,
 * ColorG and ColorB into mat and blits the source through it, or copies the source unchanged when
 * mat is unset. Start disables the component where image effects are not supported.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostProcessing : MonoBehaviour
{
    public Material mat;
    public float ColorR = 0.5f;
    public float ColorG = 0.5f;
    public float ColorB = 0.5f;

    protected void Start()
    {
        // Disabling the component stops Unity from calling OnRenderImage.
        enabled = CheckSupport();
    }

    protected virtual void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (mat != null)
        {
            mat.SetFloat("_ColorR", ColorR);
            mat.SetFloat("_ColorG", ColorG);
            mat.SetFloat("_ColorB", ColorB);
            Graphics.Blit(src, dest, mat);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }

    protected bool CheckSupport()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            Debug.LogWarning("This platform dont support postprocssing");
            return false;
        }

        return true;
    }
}
