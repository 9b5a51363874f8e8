/*
 * At Start, gives each targeted material a copy whose renderQueue is set to order. With isUI, the
 * target is the first Image in this object or its children; otherwise it is every Renderer below
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDepth : MonoBehaviour
{
    public bool isUI = true;

    public int order;

    // Use this for initialization
    void Start()
    {
        if (isUI)
        {
            var image = GetComponentInChildren<Image>();
            // Copying keeps the queue change from affecting other Images that share the material.
            Material material = Instantiate(image.material);
            material.renderQueue = order;
            image.material = material;
        }
        else
        {
            // By default this call skips inactive children, so their renderers keep their queue.
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var meshRend in renderers)
            {
                Material material = Instantiate(meshRend.material);
                material.renderQueue = order;
                meshRend.material = material;

            }
        }
    }
}
