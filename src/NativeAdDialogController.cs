using UnityEngine;

/// <summary>
/// 原生广告弹窗（SDKManager._nativeController 的类型）
/// </summary>
public class NativeAdDialogController : MonoBehaviour
{
}
