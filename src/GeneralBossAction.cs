/*
 * Spawns a roar effect on the ground under the boss's position and destroys it after two seconds.
 */
using UnityEngine;

public class GeneralBossAction : MonoBehaviour
{
    public GameObject RoarEffectPrefab;
    public void PlayRoarEffect()
    {
        GameObject roarEffectObject = Instantiate(RoarEffectPrefab);
        roarEffectObject.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        Destroy(roarEffectObject, 2);
    }
}
