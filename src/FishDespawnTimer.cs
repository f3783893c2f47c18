/*
 * Returns its object to the pool 0.3 s after each time it is enabled.
 */
using UnityEngine;

public class FishDespawnTimer : MonoBehaviour
{
    
    private void OnEnable()
    {
        Invoke("_destroy", 0.3f);
    }
    

    void _destroy() {
        objectPool.GetInstance()._Destory(gameObject);
    }
}
