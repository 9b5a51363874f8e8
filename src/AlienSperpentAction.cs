/*
 * Spawns the serpent boss's visual effects on the ground under its current position. Each public
 * method creates one effect prefab at the boss's x and z with y forced to 0, and schedules the
 * copy's destruction. The slash and ice effects are turned to face the boss's forward direction.
 * The two slash methods also queue a delayed "AttackHit" message through Loom, so the hit lands
 * after the effect has started rather than at spawn.
 */
using UnityEngine;

public class AlienSperpentAction : MonoBehaviour
{
    public GameObject RoarEffectPrefab;
    public GameObject IceEffectPrefab;
    public GameObject SlashRightEffectPrefab;
    public GameObject SlashLeftEffectPrefab;
    public void PlayRightSlashEffect()
    {
        GameObject slashEffectObject = Instantiate(SlashRightEffectPrefab);
        // y is pinned to 0 so the effect sits on the ground plane whatever height the boss
        // transform is at.
        slashEffectObject.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        slashEffectObject.transform.forward = transform.forward;
        // The hit is sent 0.8 seconds after the slash spawns, to a component on this object that
        // handles "AttackHit", unless the boss is gone by then.
        Loom.QueueOnMainThreadWithDely(
            () => {
                // Unity's overloaded bool check is false once the component has been destroyed, so
                // SendMessage is not called on a dead object when the timer fires.
                if (!this)
                {
                    return;
                }
                SendMessage("AttackHit");
            },
            0.8f
            );
        // The effect lives 5 seconds, well past the 0.8-second hit, so the visual outlasts the
        // damage message.
        Destroy(slashEffectObject, 5);
    }
    public void PlayLeftSlashEffect()
    {
        GameObject slashEffectObject = Instantiate(SlashLeftEffectPrefab);
        slashEffectObject.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        slashEffectObject.transform.forward = transform.forward;
        // Same delayed hit as the right slash; only the prefab differs.
        Loom.QueueOnMainThreadWithDely(
            () => {
                if (!this)
                {
                    return;
                }
                SendMessage("AttackHit");
            },
            0.8f
            );
        Destroy(slashEffectObject, 5);
    }
    public void PlayRoarEffect()
    {
        GameObject roarEffectObject = Instantiate(RoarEffectPrefab);
        roarEffectObject.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        // The roar lives 2 seconds and is not rotated, so it keeps the prefab's own orientation.
        Destroy(roarEffectObject, 2);
    }
    public void PlayerIceEffect()
    {
        GameObject iceEffectObject = Instantiate(IceEffectPrefab);
        iceEffectObject.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        iceEffectObject.transform.forward = transform.forward;
        // Unlike the slashes, the ice effect queues no AttackHit message.
        Destroy(iceEffectObject, 5);
    }
}
