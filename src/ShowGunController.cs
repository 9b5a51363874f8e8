/*
 * Displays guns on a rotating mount: a gun prefab is loaded by level from WeaponShow through
 * ResourceManager and instantiated under MountPoint. InitGun shows the player's current show gun
 * and keeps it in _gun. ShowOtherGun hides that gun, switches to the dialog background and adds a
 * second gun in _otherGun. HideOtherGun destroys the second gun and restores _gun and the main
 * background. Update turns MountPoint's parent every frame, so the mount spins with it.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShowGunController : MonoBehaviour
{
    public GameObject MountPoint; // 挂载点  父级必须是圆柱
    public GameObject MainGg; // 主场景灰背景
    public GameObject DialogGg; // 弹窗灰背景
    private GameObject _gun;
    private GameObject _otherGun;

    public void InitGun()
    {
        RemoveGun();
        StartCoroutine(CreatGun(PlayerInfoManager.Instance.showGunData.level, true, (gunObject) =>
        {
            if (_gun != null)
            {
                // If an earlier load has already placed a gun, it is destroyed so only one main
                // gun remains.
                Destroy(_gun);
            }
            _gun = Instantiate(gunObject, MountPoint.transform);
        }));
    }

    // 生成枪
    IEnumerator CreatGun(int level, bool isMainShow, Action<GameObject> action)
    {
        var name = ConfigManager.Instance.GetGunInfomationConfig(level).PrefabeName;
        yield return ResourceManager.Instance.LoadResourceAsync("WeaponShow/" + name, (gunObject) =>
        {
            // When the prefab for this level fails to load, the AK47 prefab is loaded instead and
            // passed to the same callback.
            if (!gunObject)
            {
                name = "AK47";
                StartCoroutine(ResourceManager.Instance.LoadResourceAsync("WeaponShow/AK47", (fallbackGunObject) =>
                {
                    action?.Invoke(fallbackGunObject);
                }));
            }
            else
            {
                action?.Invoke(gunObject);
            }
        });
    }

    // 展示其他枪械
    public void ShowOtherGun(int level)
    {
        HideGun();
        if(MainGg)
        {
            MainGg.SetActive(false);
        }

        if(DialogGg)
        {
            DialogGg.SetActive(true);
        }
        StartCoroutine(CreatGun(level, false, (gunObject) =>
        {
            _otherGun = Instantiate(gunObject, MountPoint.transform);
        }));
    }

    // 隐藏其他枪械
    public void HideOtherGun()
    {
        if (MainGg)
        {
            MainGg.SetActive(true);
        }

        if (DialogGg)
        {
            DialogGg.SetActive(false);
        }

        if (_gun)
        {
            _gun.SetActive(true);
        }

        if (_otherGun)
        {
            Destroy(_otherGun);
        }
    }

    public void ChangeBg(bool isMainView)
    {
        if(isMainView)
        {
            if (MainGg)
            {
                MainGg.SetActive(true);
            }

            if(DialogGg)
            {
                DialogGg.SetActive(false);
            }
        }
        else
        {
            if (MainGg)
            {
                MainGg.SetActive(false);
            }

            if (DialogGg)
            {
                DialogGg.SetActive(true);
            }
        }
    }

    // 清除展示枪
    public void CleanGun()
    {
        // Marks the show gun as empty; the GunData level setter also recomputes its earning values
        // for -1.
        PlayerInfoManager.Instance.showGunData.level = -1;
        RemoveGun();
    }

    private void RemoveGun()
    {
        // Destroy takes effect at the end of the frame, so the loop still visits every child.
        foreach (Transform child in MountPoint.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void HideGun()
    {
        foreach (Transform child in MountPoint.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Turns at 50 degrees per second around Y, one full turn every 7.2 seconds.
        MountPoint.transform.parent.Rotate(new Vector3(0f, 50f * Time.deltaTime, 0f));
    }
}
