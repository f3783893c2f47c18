/*
 * Animates a pooled UI bubble. Each time it is enabled, its scale resets to one and a coroutine
 * grows it by 2% and lifts it 15 units every 0.05 s. After three seconds it is handed back to the
 * object pool.
 */
using UnityEngine;
using System.Collections;

public class Bubble : MonoBehaviour
{
    WaitForSeconds delt = new WaitForSeconds(0.05f);
	// Use this for initialization
	void Start ()
	{
	    
	}

    void OnEnable()
    {
        transform.GetComponent<RectTransform>().localScale = Vector3.one;
        Invoke("QipaoDestory", 3);
        StartCoroutine(QIpao());
    }

    void QipaoDestory()
    {/*主动调度 销毁*/
        StopCoroutine(QIpao());
        objectPool.GetInstance()._Destory(transform.gameObject);
    }

    IEnumerator QIpao()
    {/*协程不停的更改UI大小 和位置实现缓慢的浮动效果*/
        while (true)
        {
            transform.GetComponent<RectTransform>().localScale = 1.02f * transform.GetComponent<RectTransform>().localScale;
            transform.position += 15 * Vector3.up;
            yield return delt;
        }
    }
}
