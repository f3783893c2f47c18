using UnityEngine;

/// <summary>
/// Hook offsets per type depend on these names; shell uses the default offset.
/// </summary>
public enum Type
{
    small,//鱼类型 小鱼
    shell,//介壳类
    middle,
    soft, //软類 水草
    big//大鱼
}
