/*
 * Spawns short-lived visual effects for an alien creature: a roar effect placed on the ground
 * under the creature, and four tail attack effects that copy TailPos's position and rotation. Each
 * spawned instance is destroyed on a timer, so callers only trigger the effect and never clean it
 * up.
 */
using UnityEngine;

public class AlienHorrorAction : MonoBehaviour
{
    public Transform TailPos;
    public GameObject TailStabPrefab;
    public GameObject TailFlickPrefab;
    public GameObject TailSwingPrefab;
    public GameObject TailSlicePrefab;
    public GameObject RoarEffectPrefab;

    public void PlayRoarEffect()
    {
        GameObject go = Instantiate(RoarEffectPrefab);
        // Y is forced to 0 so the roar sits on the ground plane even when the creature is raised;
        // X and Z follow the creature.
        go.transform.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);
        Destroy(go, 2f);
    }

    public void PlayTailStabEffect()
    {
        GameObject go = Instantiate(TailStabPrefab);
        go.transform.position = TailPos.transform.position;
        go.transform.rotation = TailPos.transform.rotation;
        // The tail effects last 1 s, shorter than the roar's 2 s.
        Destroy(go, 1f);
    }

    public void PlayTailFlickEffect()
    {
        GameObject go = Instantiate(TailFlickPrefab);
        go.transform.position = TailPos.transform.position;
        go.transform.rotation = TailPos.transform.rotation;
        Destroy(go, 1f);
    }

    public void PlayTailSwingEffect()
    {
        GameObject go = Instantiate(TailSwingPrefab);
        go.transform.position = TailPos.transform.position;
        go.transform.rotation = TailPos.transform.rotation;
        Destroy(go, 1f);
    }

    public void PlayTailSliceEffect()
    {
        GameObject go = Instantiate(TailSlicePrefab);
        go.transform.position = TailPos.transform.position;
        go.transform.rotation = TailPos.transform.rotation;
        Destroy(go, 1f);
    }
}
