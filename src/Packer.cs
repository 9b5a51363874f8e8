/*
 * Packs values into one float. Each input is clamped to 0..1 and quantized, as three 8-bit fields
 * or two 12-bit fields, and the packed integer is returned as a float.
 */
using UnityEngine;
using UnityEngine.Rendering;

//数值切割压缩到float中
public static class Packer
{
    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        z = z < 0 ? 0 : 1 < z ? 1 : z;

        // For example, (1, 0.5, 0) gives 255 + (127 << 8) = 32767.
        return (Mathf.FloorToInt(z * 0xff) << 16) + (Mathf.FloorToInt(y * 0xff) << 8) + (Mathf.FloorToInt(x * 0xff));
    }

    public static float ToFloat(float x, float y)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;

        // (1, 1) gives 4095 + (4095 << 12) = 16777215, which a float still represents exactly.
        return (Mathf.FloorToInt(y * 0xFFF) << 12) + (Mathf.FloorToInt(x * 0xFFF));
    }

}
