/*
 * Moves one pooled fish. It swims sideways under a parent tagged FishBG, turns at the screen
 * edges, and sways about its parent while that parent is tagged gou. The yuer coroutine checks the
 * edges five times a second. fenshu is the fish's score, and ScoreMultiplier rescales it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fish : MonoBehaviour
{
    public int fenshu ;

    public int Speed;
    private int speed;
    public Sprite[] fishs;
    int j;
    public Type type;
    bool islian;
    private int i;
    private WaitForSeconds delt = new WaitForSeconds(0.2f);

    private bool isFishZhuan = true;

    public int beishu = 1;
    /// <summary>
    /// Rescales fenshu by the new over the old multiplier, using integer division. For example,
    /// fenshu 30 at beishu 1 set to 3 becomes 90, then set to 2 becomes 90/3*2 = 60.
    /// </summary>
    public int ScoreMultiplier {
        get { return beishu; }
        set {
            if (beishu != value)
            {
                fenshu = fenshu/beishu * value;
                beishu = value;
            }
        }
    }



    /// <summary>
    /// Picks a random facing and direction, and starts the hook swing afresh, each time it leaves the pool.
    /// </summary>
    private void OnEnable()
    {
        j = 0;
        isFishZhuan = true;
        StartCoroutine(yuer());
        int side = UnityEngine.Random.Range(0, 2);
        if (side == 0)
        {
            islian = false;
            transform.eulerAngles = new Vector3(0, 180, 0);
            speed = -Speed;
        }
        else {
            islian = true;
            speed = Speed;
            transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }

    private void OnDisable()
    {

        StopCoroutine(yuer());
    }

    // Update is called once per frame
    void Update()
    {
        
        // Swims only while world y is between -250 and 3000 and the parent is tagged FishBG; speed
        // is in units per second.
        if (transform.position.y > -250 ) {
            if (transform.position.y < 3000f && transform.parent.CompareTag("FishBG")) {
                transform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);
            }

            
        }
        // Turns 3 degrees a frame and reverses when j passes 15 or -15, so the fish sways roughly
        // 45 degrees either way.
        if (transform.parent.CompareTag("gou") && isFishZhuan) {
            transform.RotateAround(transform.parent.position, Vector3.forward, 3);
            j++;
            if (j > 15)
            {
                isFishZhuan = false;
            }
        }

        if (transform.parent.CompareTag("gou") && !isFishZhuan)
        {
            transform.RotateAround(transform.parent.position, Vector3.forward, -3);
            j--;
            if (j < -15)
            {
                isFishZhuan = true;
            }
        }
    }
    IEnumerator yuer() {
        while (true) {
           
            // && binds tighter than ||, so the FishBG check applies only to the right-edge test.
            // Adding 180 to y mirrors the fish, and the speed sign is flipped to match.
            if (transform.localPosition.x < -(BGmanager.ScreenSize.x/2-80) && !islian || transform.localPosition.x > (BGmanager.ScreenSize.x / 2-80) && islian && transform.parent.CompareTag("FishBG"))
            {
                transform.eulerAngles += new Vector3(0, 180, 0);
                islian = !islian;

                speed *= -1;

            }
            yield return delt;
        }
    }
}
