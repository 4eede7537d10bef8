/*
 * Reports whether a value is non-null and of type T. MonoBehaviour values also go through Unity's
 * overloaded null check, so a destroyed component reports false.
 */
using UnityEngine;

public static class ExtensionsForGenerics
{
    public static bool IsCorrectType<T>(this T self)
    {
        if (self is MonoBehaviour)
        {
            var comp = (self as MonoBehaviour);
            return self != null && self is T && comp != null &&  comp is MonoBehaviour; //unityのオブジェクトが破棄されているときnullが代入されていないときがあるのでMonoBehaviourなのか確認する
        }
        else
        {
            return self != null && self is T;
        }
    }
}
