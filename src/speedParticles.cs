/*
 * Ties a particle system's start-color alpha to the NavigationController's speed while enabled;
 * setParticles toggles the effect.
 */
using DG.Tweening;
using UnityEngine;

public class speedParticles : MonoBehaviour {

    NavigationController NC;
    public Camera cam1;
    public Camera cam2;
    bool enable;
    float oldCurrentSpeed;

    // Use this for initialization
    void Start () {
        DG.Tweening.DOTween.Init();
        GameObject GO = GameObject.Find("GameObject");
        if(GO){
            NC = (NavigationController)GO.GetComponent(typeof(NavigationController));
        }
    }

    void Update() {
        if(NC && enable){
            float currentSpeed = NC.getSpeed();
            // startColor is only rewritten when the speed changed since the last frame.
            if(currentSpeed != oldCurrentSpeed){
                // Alpha = speed / 2000, e.g. 1000 gives 0.5; speeds above 2000 give values above
                // 1.
                float n = (currentSpeed/2000);
                gameObject.GetComponent<ParticleSystem>().startColor = new Color(1,1,1, n);
            }
            oldCurrentSpeed = currentSpeed;
        }   
    }

    /// <summary>
    /// Linear remap, e.g. 5 from 0..10 to 0..100 gives 50. Equal original bounds divide by zero.
    /// </summary>
    float convertRange(float originalStart, float originalEnd, float newStart, float newEnd, float value){
        float scale = (newEnd - newStart) / (originalEnd - originalStart);
        return (newStart + ((value - originalStart) * scale));
    }

    public void setParticles(bool e){
        enable = e;
        // Zeroing oldCurrentSpeed makes the first enabled frame rewrite alpha unless the speed is
        // exactly 0.
        if(!e){
        gameObject.GetComponent<ParticleSystem>().startColor = new Color(1,1,1, 0);    
        oldCurrentSpeed = 0;
        }
    }
}
