/*
 * Reacts to the player's trigger hits by tag while enabled, reporting deaths, enemy hits,
 * power-ups and tutorial end to the manager given to init. Collected enemies, power-ups and
 * letters are parked at the pool position for reuse rather than destroyed.
 */
using UnityEngine;

public class PlayerTriggerScript : MonoBehaviour {
    GameManagerScript m;
    public GameObject enemyEffectPrefab;
    public GameObject pUpEffectPrefab;
    public GameObject letterEffectPrefab;
    float doubleClickTimer = 0;
    bool isEnabled = false;
    /// <summary>
    /// Same parking spot as the maze pool.
    /// </summary>
    private Vector3 poolPosition = new Vector3(777, 777, 777);
    public void init(GameManagerScript manager)
    {
        m = manager;
        // Spawns one of each effect far from the play area when initialized.
        Instantiate(enemyEffectPrefab, new Vector3(0,0,100), Quaternion.identity);
        Instantiate(pUpEffectPrefab, new Vector3(100, 0, 100), Quaternion.identity);
        Instantiate(letterEffectPrefab, new Vector3(200, 0, 100), Quaternion.identity);
    }
    public void setIfEnabled(bool b)
    {
        isEnabled = b;
    }
    void OnTriggerEnter(Collider other)
    {
        // Nothing happens until setIfEnabled(true); init must also have run, since m is used.
        if(isEnabled)
        {
            if (other.tag == "Death_Trigger")
            {
                m.playerIsHitByDeathTrigger();
            }
            if (other.tag == "Enemy")
            {
                m.playerIsHitByEnemy(transform.position);
                //SPAWNO EFFETTO
                Instantiate(enemyEffectPrefab, transform.position, Quaternion.identity); //Spawn Explosion light at position

                other.gameObject.transform.position = poolPosition;
            }
            if (other.tag == "PowerUp")
            {
                m.playerGetsPowerUp(transform.position);
                //SPAWNO EFFETTO
                Instantiate(pUpEffectPrefab, transform.position, Quaternion.identity); //Spawn Explosion light at position
                other.gameObject.transform.position = poolPosition;
            }
            if (other.tag == "Letter")
            {
                other.gameObject.transform.position = poolPosition;
               
                //SPAWNO EFFETTO
                Instantiate(letterEffectPrefab, transform.position, Quaternion.identity); //Spawn Explosion light at position
                // The letter count is kept in PlayerPrefs; GetInt gives 0 for a missing key, so
                // the first letter stores 1.
                PlayerPrefs.SetInt("Letters", PlayerPrefs.GetInt("Letters") + 1);
            }
            if (other.tag == "TutorialEnd")
            {
                m.playerTouchedTutorialEnd();
                Destroy(other.gameObject);
            }
        }
    }
}
