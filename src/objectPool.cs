/*
 * Keeps inactive GameObjects for reuse in a static dictionary keyed by name, behind a lazily
 * created singleton guarded by a double-checked lock. _Instantiate takes and activates the first
 * stored object for a name, or returns null and leaves creation to the caller. _Destory reparents
 * an object under PoolFather, deactivates it and files it under its name minus the last seven
 * characters.
 */
using System.Collections.Generic;
using UnityEngine;//需要一个对象库来管理实例化和销毁对象
public class objectPool{

    public GameObject PoolFather;//创建一个容器类用来存放 销毁的对象
    private static objectPool instance = null;//单例模式，创建对象池实例
    static readonly object locker = new object();
    public bool isyidong;

    public GameObject[] Fishes;//记录鱼钩上的鱼的物品
    public static Dictionary<string, List<GameObject>> Pool;//声明一个对象池的字典，key 为物体名，value 为list<GameObject> 一个池子中装所有的一样的物品
    private objectPool()
    {
        Pool = new Dictionary<string, List<GameObject>>();//使用obj的构造函数，实例话字典和容器
        // Looked up by path once, when the singleton is first created.
        PoolFather = GameObject.Find("Canvas/GameObject");
    }
    public static objectPool GetInstance()//obj 对象的共有属性 
    {
        if (instance == null)
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new objectPool();
                }
            }
        }
        return instance;//实例引用唯一值
    }

    //在对象池获取对象
    public GameObject _Instantiate(string gameName)
    {/*从对象池中获取对象方法*/
        GameObject go = null;
        if (Pool.ContainsKey(gameName))//指定键值对 是否是 字典中存在的对应的key
        {
            if (Pool[gameName].Count > 0)//查询键值对中 对应的GameObject 中的个数 
            {
                // Takes the oldest stored object first, then removes it so it cannot be handed out
                // twice.
                go =  Pool[gameName][0];//定义一个go 从键值对中获取对应的物体（通过查找字典得来）
                go.SetActive(true);
                Pool[gameName].RemoveAt(0);//并将该物体从池子中移走
            }
        }
        return go;
    }

    public void _Destory(GameObject go)  //销毁方法同样通过查找键值对，移动物体到 指定的地方 （父物体隐藏自己）
    {
        go.transform.SetParent(GetInstance().PoolFather.transform);
        go.SetActive(false);
        // Unity's Instantiate appends "(Clone)", seven characters, so "Tip(Clone)" is filed as
        // "Tip", the prefab name callers pass to _Instantiate.
        string s = go.name.Substring(0, go.name.Length-7);
        if (Pool.ContainsKey(s))//如果对象池里面有对应的 名子
        {
            Pool[s].Add(go);//迅速存入对应名子的集合里
        }
        else//如果没有找到对应的key ，就添加存入 字典一个对应的
        {
            Pool[s] = new List<GameObject>();
            Pool[s].Add(go);
        }
    }
}
