/*
 * Deep-copies an object by serializing it with BinaryFormatter into a memory stream and then
 * deserializing a new instance from it. Every type in the object graph must be serializable, or
 * Serialize throws.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization; //用二进制的system.io

/// <summary>
/// 实现对象的深度克隆
/// </summary>
public class CloneObject
{
    public static object Clone(object obj)
    {
        MemoryStream ms = new MemoryStream();
        BinaryFormatter formatter = new BinaryFormatter();
        //先序列化为内存流
        formatter.Serialize(ms, obj);
        ms.Position = 0;//重置内存流的position为0
         //再反序列化（反序列化成另一个对象）
        return formatter.Deserialize(ms);
    }
}
