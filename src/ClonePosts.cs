/*
 * Builds a growing swarm of particles from three prefabs. Start fills the prefab and target-scale
 * lists and finds Voice and Sound on the object named "GameObject", so it must run before init.
 * initDelay turns spawning on, makes one seed from the first prefab and builds a pool of
 * maxCloning inactive clones, each of a random type. cloneParticle places a particle with a
 * rise-and-fall tween, scales it in and adds it to posts. Once posts holds minCloning entries,
 * cloneParticle keeps scheduling loopCloning, which sends pooled clones to spots around random
 * existing posts, and passing maxCloning-100 posts triggers a sound change and Zone2's sequence
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClonePosts : MonoBehaviour {
    public GameObject particleFb;
    public GameObject particleTw;
    public GameObject particleIn;
    /// <summary>
    /// Size of the pool built in initDelay and the cap on posts in loopCloning; completion fires
    /// once posts exceeds 2200.
    /// </summary>
    private int maxCloning = 2300;
    private int minCloning = 6;
    private int indexLoop = 0;
    /// <summary>
    /// Clones started per batch in loopCloning; it grows by one after every outer pass, so batches
    /// get larger over time.
    /// </summary>
    private int particleBySecond = 10;
    public List<GameObject> particles { get; private set; }
    private List<GameObject> posts = new List<GameObject>();
    private List<GameObject> posts2 = new List<GameObject>();
    /// <summary>
    /// Target scale per type index, in the same order as particles.
    /// </summary>
    private List<Vector3> scales = new List<Vector3>();
    private bool enable = false;
    private bool completed = false;
    private Vector3 scaleFb;
    private Vector3 scaleTw;
    private int particleType;
    private bool cloningEnable = true;
    private Vector3 scaleIn;

    private Voice voice;
    private Sound sound;

    private void Start()
    {

        DOTween.Init();

        particles = new List<GameObject>();

        scaleFb = new Vector3(0.01f, 0.01f, 0.01f);
        scaleTw = new Vector3(0.01f, 0.01f, 0.01f);
        scaleIn = new Vector3(0.01f, 0.01f, 0.01f);

        scales.Add(scaleFb);
        scales.Add(scaleTw);
        scales.Add(scaleIn);

        particles.Add(particleFb);
        particles.Add(particleTw);
        particles.Add(particleIn);

        GameObject GM = GameObject.Find("GameObject");
        voice = (Voice)GM.GetComponent(typeof(Voice));
        sound = (Sound)GM.GetComponent(typeof(Sound));

        counter = 0;
    }

    public void init(float delay = 0)
    {
        StartCoroutine(initDelay(delay));
    }

    public IEnumerator initDelay(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        enable = true;
        indexLoop = 0;
        GameObject particle = Instantiate(particleFb, this.transform.position, Quaternion.identity) as GameObject;
        particle.transform.rotation = Quaternion.Euler(0, 180f, 0);

        for (int i = 0; i < maxCloning; ++i)
        {
            // The int overload excludes the upper bound, so the type is 0, 1 or 2, one per prefab.
            particleType = UnityEngine.Random.Range(0, 3);
            GameObject p = Instantiate(particles[particleType], this.transform.position, Quaternion.identity) as GameObject;
            p.transform.rotation = Quaternion.Euler(0, 180f, 0);
            particle.GetComponent<Rigidbody>().useGravity = true;
            p.SetActive(false);
            // The type index is kept in the name so loopCloning can parse it back to pick the
            // scale.
            p.name = particleType.ToString();
            posts2.Add(p);
        }

        StartCoroutine(cloneParticle(particle, this.transform.position, this.transform.position,0));

    }

    /// <summary>
    /// Returns the newest post, or the first if the newest has been destroyed; throws if posts is
    /// empty.
    /// </summary>
    public GameObject getLastPost()
    {

        GameObject obj = posts[posts.Count-1];
        if (!obj)
        {
            obj = posts[0];
        }
        return obj;
    }
    /// <summary>
    /// Static, so shared by every instance; only every twelfth reused pool particle is activated,
    /// and the rest are moved and listed while inactive.
    /// </summary>
    private static int counter = 0;
    public IEnumerator cloneParticle(GameObject p, Vector3 pos, Vector3 dest,int t = 0, float delay = 0, bool exist = false)
    {
        if (enable)
        {
            yield return new WaitForSeconds(delay);

            p.transform.DOScale(0, 0);
            yield return new WaitForSeconds(0.1f);


            GameObject particle;
            if (!exist)
            {
                particle = Instantiate(p, pos, Quaternion.identity) as GameObject;
                particle.name = t.ToString();
                 
            }
            else
            {
                particle = p;
                counter++;

                if (counter == 12)
                {
                    particle.SetActive(true);
                    counter = 0;
                }
                particle.transform.position = pos;

            }

            particle.transform.rotation = Quaternion.Euler(0, 180f, 0);
            // Rises 15 units over 0.5 s, then falls to dest over 0.5 s.
            particle.transform.DOMove(pos + new Vector3(0, 15f, 0), 0.5f).SetEase(Ease.InOutCirc).OnComplete(
            () => {
                particle.transform.DOMove(dest, 0.5f).SetEase(Ease.InCirc);
            });


            particle.GetComponent<Rigidbody>().useGravity = true;
            posts.Add(particle);
            yield return new WaitForSeconds(0.2f);
            particle.transform.DOScale(scales[t], 0.2f).SetEase(Ease.InOutExpo);

            // Each call from here on schedules another pass, so passes overlap and the pool drains
            // quickly.
            if (posts.Count >= minCloning)
            {
                StartCoroutine(delayLoopCloning(4f));

            }

            if (posts.Count > maxCloning-100 && !completed)
            {
                sound.stop(4);
                completed = true;
                sound.setVolume(2,0,0,2);
                GameObject GM = GameObject.Find("GameObject");
                StartCoroutine(GM.GetComponent<Zone2>().animateSequence3());
            }
            yield return new WaitForSeconds(2f);

            // Only a temporary source such as the seed from initDelay is destroyed here; its
            // placed copy stays in posts.
            if (!exist && p != particleFb && p != particleTw && p != particleIn)
            {
                posts.Remove(p);
            }

            if (!exist && p != particleFb && p != particleTw && p != particleIn)
            {
                Destroy(p);
            }
        }
    }

    private IEnumerator delayLoopCloning(float delay = 0)
    {
        // Only the first pass waits, since loopCloning clears cloningEnable.
        if(cloningEnable)
        yield return new WaitForSeconds(delay);

        loopCloning();

        yield return true;
    }

    private void loopCloning()
    {
        if (enable)
        {

            if (cloningEnable)
            {
                sound.playSoundById(15,4);
                cloningEnable = false;
            }
            // One batch per current post. Example: 6 posts with particleBySecond 10 start
            // 10+11+...+15 = 75 clones, or fewer once indexLoop reaches the end of the pool.
            for (int i = 0; i < posts.Count ; ++i)
            {

                
                if (posts.Count <= maxCloning && indexLoop < posts2.Count-1)
                {
                    for (int t = 0; t < particleBySecond; ++t)
                    {

                        int ii = UnityEngine.Random.Range(0, posts.Count);
                        if (indexLoop < posts2.Count && ii < posts.Count)
                        {
                            // Each clone starts up to 30 units off a random post, lands within 10
                            // units of it along x, and is delayed 5 ms per pool index, so index
                            // 200 waits 1 s.
                            StartCoroutine(cloneParticle(posts2[indexLoop],
                            posts[ii].transform.position+new Vector3(UnityEngine.Random.Range(-30f,30f), UnityEngine.Random.Range(0f, 30f), UnityEngine.Random.Range(-10f, 10f)),
                            posts[ii].transform.position + new Vector3(UnityEngine.Random.Range(-10f, 10f), 0, 0),
                            int.Parse(posts2[indexLoop].name),
                            indexLoop * 0.005f, 
                            true));
                        }

                        indexLoop++;
                    }
                }

                particleBySecond++;

            }
        }
    }
}
