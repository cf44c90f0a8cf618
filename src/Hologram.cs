/*
 * Drives a holographic screen: it scales a canvas vertically in and out with DOTween, switches
 * which child of its Panel is visible, and shows a shield object whose Playback component plays or
 * preloads frame sequences. A screen switch runs as a coroutine whose handle is added to the Sound
 * component's routineID list. The switch hides the canvas, swaps panels, runs the animation for
 * that screen, plays a sound and shows the canvas again. Start must run before displayScreenById
 * or animation is used, because it fetches the Sound and Search components by object name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Hologram : MonoBehaviour
{
    public GameObject canvas;

    public GameObject shield;

    private GameObject currentScreen;

    private Search SC;

    private Sound sound;

    // Use this for initialization
    void Start()
    {
        DOTween.Init();

        // GameObject.Find returns null when no object has this name, and the GetComponent call
        // then throws.
        sound = (Sound)GameObject.Find("GameObject").GetComponent(typeof(Sound));

        SC = (Search)GameObject.Find("SearchObject").GetComponent(typeof(Search));


    }

    /**
	 * Animation de l'hologramme
	 */
    public void showHologram(float delay = 0)
    {
        // Only Y is tweened, so showing and hiding open and close the canvas vertically, each over
        // 0.4 s after the optional delay.
        canvas.transform.DOScaleY(0.012f, 0.4f).SetEase(Ease.InOutExpo).SetDelay(delay);
    }

    /**
     * Animation de fin d'hologramme
     */
    public void hideHologram(float delay = 0)
    {
        canvas.transform.DOScaleY(0, 0.4f).SetEase(Ease.InOutExpo).SetDelay(delay);
    }

    /**
     * Affiche un bouclier a l'id demande
     */
    public void displayShieldById(int id, float delay = 0, bool willBeDisabled = true)
    {
        this.StartCoroutine(this.changeShield(id, delay, willBeDisabled));
    }

    /**
     * Affiche un bouclier a l'id demande
     */
    IEnumerator changeShield(int id, float delay, bool willBeDisabled)
    {
        yield return new WaitForSeconds(delay);

        shield.SetActive(true);

        Playback PB = shield.GetComponent<Playback>();

        PB.PlaySequenceById(id);

        yield return new WaitForSeconds(0.01f);
    }

    public void preloadSequences(string[] resourceFolders)
    {
        Playback PB = shield.GetComponent<Playback>();

        foreach (string resourceFolder in resourceFolders)
        {
            // Each folder is passed in array order.
            PB.LoadSequencesInQueud(resourceFolder);
        }
    }

    /**
     * Precharge la sequence a l'id demande avec un certain retard
     */
    public void preloadSequence(int id, float delay = 0)
    {
        this.StartCoroutine(this.preloadSequenceWithDelay(id, delay));
    }

    /**
     * Precharge la sequence a l'id demande avec un certain retard
     */
    IEnumerator preloadSequenceWithDelay(int id, float delay)
    {
        yield return new WaitForSeconds(delay);

        Playback PB = shield.GetComponent<Playback>();

        // Ids 0 to 4 each load one named sequence; any other id loads nothing.
        switch (id)
        {
            case 0:
                PB.LoadSequence("shieldSequence", false);
                break;
            case 1:
                PB.LoadSequence("startSequence", false);
                break;
            case 2:
                PB.LoadSequence("321Sequence", false);
                break;
            case 3:
                PB.LoadSequence("tagSequence", false);
                break;
            case 4:
                PB.LoadSequence("shield2Sequence", false);
                break;
        }
    }

    /**
     * Cache le bouclier et nettoie la sequence chargee
     */
    public void hideShield()
    {
        Playback PB = shield.GetComponent<Playback>();

        // Clear is called only when frames is above zero.
        if (PB.frames > 0)
            PB.Clear();

        shield.SetActive(false);
    }

    /**
     * Affiche le screen a l'id demande
     */
    public void displayScreenById(int id, float delay = 0)
    {
        sound.routineID.Add(this.StartCoroutine(this.changeScreen(id, delay)));
    }

    /**
     * Passe d'un screen a l'autre en gerant certaines animations
     */
    IEnumerator changeScreen(int id, float delay)
    {

        GameObject panel = canvas.transform.Find("Panel").gameObject;

        // These two resets run before the delay, so child 7 and the Name text of child 4 change at
        // once.
        panel.transform.GetChild(7).gameObject.SetActive(false);
        panel.transform.GetChild(4).Find("Name").GetComponent<Text>().text = string.Empty;

        yield return new WaitForSeconds(delay);
        hideHologram();
        // The collapse takes 0.4 s, so waiting 0.5 s lets it finish before the panels are swapped.
        yield return new WaitForSeconds(0.5f);

        // Every child is hidden first, so only the requested screen stays visible.
        foreach (Transform child in panel.transform)
        {
            child.gameObject.SetActive(false);
        }

        // The id is a child index of Panel; an index outside the children makes GetChild throw.
        panel.transform.GetChild(id).gameObject.SetActive(true);

        currentScreen = panel.transform.GetChild(id).gameObject;

        // animation reads currentScreen, so currentScreen has to be set first.
        animation(id);

        sound.playSoundById(1);

        showHologram();
    }

    /**
    * Gere les animations executees en fonction du screen affiche
    */
    public void animation(int id)
    {
        switch (id)
        {
            case 0:

                break;

            case 1:
                currentScreen.transform.Find("Input/InputField").transform.GetComponent<InputField>().Select();
                // The blue tint is applied only if the field already reports focus right after
                // Select.
                if (currentScreen.transform.Find("Input/InputField").transform.GetComponent<InputField>().isFocused)
                {
                    currentScreen.transform.Find("Input/InputField").transform.GetComponent<Image>().color = new Color(0.25f, 0.6f, 1f, 1);
                }

                break;
            case 2:

                break;
            case 3:
                currentScreen.transform.Find("Name").GetComponent<Text>().text = SC.getUsername();
                break;
            case 4:


                // Unlike case 3, which sets the username at once, DOText types it out over 2
                // seconds.
                currentScreen.transform.Find("Name").GetComponent<Text>().DOText(SC.getUsername(), 2);

                break;
        }
    }

    public void blurShield()
    {
        
    }
}
