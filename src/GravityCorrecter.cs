using UnityEngine;

public class GravityCorrecter : MonoBehaviour
{
    int cycles = 0; //nombre de cycles a attendre
    float limit = 0.01f; //limite a partir de laquelle on met pluys de cycles
    int cyclesToSleep = 10; //temps d'attente maximal
    public int multiplier = 20;

    void FixedUpdate()
    {
        // Any velocity above the limit restarts the countdown, so extra gravity keeps pushing for
        // ten steps after movement.
        if (transform.GetComponent<Rigidbody>().velocity.sqrMagnitude > limit)
            cycles = cyclesToSleep;
        if (cycles > 0)
        {
            cycles--;
            transform.GetComponent<Rigidbody>().AddForce(multiplier * Physics.gravity);
        }
    }
}
