/*
 * Holds an Inspector-assigned array of fish sprites for other components to read.
 */
using UnityEngine;

public class FISHSprite : MonoBehaviour
{
    public Sprite[] FishSprites;
}
