/*
 * On Start, spawns Number copies of Item (or a random count) in a row above the dropper. Each copy
 * with a Rigidbody gets a random impulse and torque. Each copy is destroyed after LifeTimeItem
 * seconds, and the dropper destroys itself right away.
 */
using UnityEngine;

public class ItemsDroperPack : MonoBehaviour
{
    public GameObject Item;
    public int Number;
    public bool RandomNum;
    public AudioClip Sounds;
    public float Force = 50;
    public int LifeTimeItem = 3;
    public float ItemSize = 5f;

    void Start()
    {
        if (!Item) return;
        // Integer Random.Range excludes its maximum, so Number 5 becomes 0 to 4.
        if (RandomNum) Number = Random.Range(0, Number);
        if (Sounds)
        {
            AudioSource.PlayClipAtPoint(Sounds, transform.position);

        }
        for (int i = 0; i < Number; i++)
        {

            if (Item != null)
            {
                // Item i spawns 1 unit up and ItemSize·i along world x; with ItemSize 5, the third
                // item sits 10 units over.
                GameObject itemObj = Instantiate(Item, gameObject.transform.position + Vector3.up + new Vector3(ItemSize * i, 0, 0), Random.rotation);
                if (itemObj.GetComponent<Rigidbody>())
                {
                    // Force is truncated to int first; Force 50 gives x and z in -50..49 and an
                    // upward y in 0..49.
                    itemObj.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-(int)Force, (int)Force), Random.Range(0, (int)Force), Random.Range(-(int)Force, (int)Force)), ForceMode.Impulse);
                    itemObj.GetComponent<Rigidbody>().AddTorque((-transform.forward + Vector3.up) * Random.Range(-(int)Force, (int)Force));

                }

                Destroy(itemObj, LifeTimeItem);

            }
        }
        Destroy(gameObject);

    }
}
