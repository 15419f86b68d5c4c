/*
 * Flips a UILabel between placeholder text and short flashes. Most flashes are a random "0x0"
 * number; otherwise "OTHER" shows and is soon followed by "GAMES". The games flag records that
 * "GAMES" is due next.
 */
using UnityEngine;

public class MysteriousScript : MonoBehaviour
{
    UILabel l;
    float timer = 0;
    bool dots;
    bool games = false;
    float delta = 2;
    void Start()
    {
        l = GetComponent<UILabel>();
        l.text = "¶¶¶";
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(timer > delta)
        {
            timer = 0;
            if (dots == true)
            {
                dots = false;
                l.text = "¶¶¶";
                // After "OTHER", the placeholder lasts only 0.2-0.3 s, and the next expiry always
                // shows "GAMES" and flips games back.
                if (games == true)
                    delta = Random.Range(0.2f, 0.3f);
                else
                    delta = Random.Range(2f, 3.7f);
            }
            else
            {
                float r = Random.Range(0f, 1f);
                if(r < 0.6f && games == false)
                {
                    dots = true;
                    delta = Random.Range(0.3f, 0.4f);
                    // Integer Range excludes 999, so the number runs 100 to 998.
                    l.text = "0x0" + Random.Range(100, 999);
                }
                else
                {
                    if(games == true)
                    {
                        dots = true;
                        delta = Random.Range(0.7f, 0.9f);
                        l.text = "GAMES";
                    }
                    else
                    {
                        dots = true;
                        delta = Random.Range(0.5f, 0.7f);
                        l.text = "OTHER";
                    }
                    games = !games;
                }
            }
        }

    }
}
