/*
 * Scatters maxParticles copies of a prefab once at start. Each copy sits at a random offset from
 * this object within the min/max box on each axis, with a random rotation.
 */
using UnityEngine;

public class ParticlesFall : MonoBehaviour {

    public GameObject particle;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    public float minZ;
    public float maxZ;
    public int maxParticles = 100;

    // Use this for initialization
    void Start()
    {
        generateParticles();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {

    }

    void generateParticles() {
        for (int i = 0; i < maxParticles; i++) {
            float ranX = Random.Range(minX, maxX);
            float ranY = Random.Range(minY, maxY);
            float ranZ = Random.Range(minZ, maxZ);
            // With int arguments Random.Range excludes the maximum, so each angle is a whole
            // number from 0 to 89.
            float rot1 = Random.Range(0, 90);
            float rot2 = Random.Range(0, 90);
            float rot3 = Random.Range(0, 90);
            GameObject part = Instantiate(particle, transform.position + new Vector3(ranX, ranY, ranZ), Quaternion.identity) as GameObject;
            // Names are numbered by loop index, from particle0 to particle(maxParticles − 1).
            part.name = "particle" + i;
            Quaternion q = part.transform.rotation;
            part.transform.rotation = q * Quaternion.Euler(rot1, rot2, rot3);
        }
    }
}
