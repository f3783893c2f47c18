using UnityEngine;

/// <summary>
/// Sits on the background piece template: every time the piece is shown it takes one of each fish
/// from the pool, or a new copy when the pool has none, and places it at random inside the piece.
/// </summary>
public class FishSpawner : MonoBehaviour
{
    public GameObject[] FishPrefabs;

    private void OnEnable()
    {
        for (int i = 0; i < FishPrefabs.Length; i++)
        {
            GameObject go = objectPool.GetInstance()._Instantiate(FishPrefabs[i].name);
            if (go == null)
            {
                go = Instantiate(FishPrefabs[i]);
            }
            go.transform.SetParent(transform);
            // go() leaves pooled fish shrunk, so each comes back at full size.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(Random.Range(-(int)BGmanager.ScreenSize.x / 2, (int)BGmanager.ScreenSize.x / 2), Random.Range(-(int)BGmanager.ScreenSize.y / 2, (int)BGmanager.ScreenSize.y / 2), 0);
            go.SetActive(true);
        }
    }
}
