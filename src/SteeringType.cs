using System;

/// <summary>
/// 转向类型
/// </summary>
[Flags]
public enum SteeringType
{
    /// <summary>
    /// A flags enum, so values combine with |. Seek | Wander is 3, and None means no steering.
    /// </summary>
    None = 0,
    /// <summary>
    /// 移动物体
    /// </summary>
    Seek = 1 << 0,
    /// <summary>
    /// 飘忽不定
    /// </summary>
    Wander = 1 << 1
}
