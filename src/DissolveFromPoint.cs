/*
 * On Start, computes a maximum distance from this object's skinned mesh, or from its MeshFilter
 * when it has none. That value is written as _MaxDistance into each of the renderer's materials
 * for the dissolve shader.
 */
using UnityEngine;

//通过shader溶解角色
public class DissolveFromPoint : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        var skin = GetComponent<SkinnedMeshRenderer>();
        if (skin)
        {
            var maxDistance = GeneralUtils.CalculateMaxDistance(skin);
            // Reading materials gives this renderer its own copies, so other objects that share
            // the materials keep their values.
            foreach (var mat in skin.materials)
                mat.SetFloat("_MaxDistance", maxDistance);
        }
        else
        {
            var maxDistance = GeneralUtils.CalculateMaxDistance(GetComponent<MeshFilter>());
            foreach (var mat in GetComponent<MeshRenderer>().materials)
                mat.SetFloat("_MaxDistance", maxDistance);
        }
    }
}
