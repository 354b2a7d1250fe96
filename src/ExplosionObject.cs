/*
 * On Start, plays one randomly chosen clip from Sounds at this position, then, if Prefab is set,
 * spawns Num copies scattered around it. Each copy is destroyed after LifeTimeObject seconds and
 * scaled uniformly by Scale or a random value. Copies that have a Rigidbody are pushed by a random
 * force bounded per axis by Force.
 */
using UnityEngine;

public class ExplosionObject : MonoBehaviour
{
    public Vector3 Force;
    public GameObject Prefab;
    public int Num;
    public float LifeTimeObject = 2f;
    public AudioClip[] Sounds;
    public int Scale = 20;
    public bool RandomScale;

    void Start()
    {
        // An empty Sounds array plays nothing.
        if(Sounds.Length > 0)
        {
            AudioSource.PlayClipAtPoint(Sounds[Random.Range(0, Sounds.Length)], transform.position);
        }

        if(Prefab)
        {
            for (int i = 0; i < Num; i++)
            {
                // Integer Random.Range excludes its max, so x and z offsets run from -1.0 to 0.9
                // and y from -1.0 to 1.9, which biases pieces upward.
                Vector3 randomVec = new Vector3(Random.Range(-10, 10), Random.Range(-10, 20), Random.Range(-10, 10)) / 10f;
                GameObject m = Instantiate(Prefab, transform.position + randomVec, transform.rotation);

                Destroy(m, LifeTimeObject);
                
                float tscale = Scale;
                if (RandomScale)
                {
                    // Integer range gives 1 to Scale-1, for example 1 to 19 when Scale is 20.
                    tscale = Random.Range(1, Scale);
                }

                // A zero or negative value keeps the prefab's own scale.
                if(tscale > 0)
                {
                    m.transform.localScale = new Vector3(tscale, tscale, tscale);
                }
                
                if (m.GetComponent<Rigidbody>())
                {
                    Vector3 newForce = new Vector3(Random.Range(-Force.x, Force.x), Random.Range(-Force.y, Force.y), Random.Range(-Force.z, Force.z));
                    m.GetComponent<Rigidbody>().AddForce(newForce);
                }
            }
        }  
    }
}
