using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class Interface : MonoBehaviour
{
    public GameObject rangeLeft;
    public GameObject rangeLeftText;
    public GameObject rangeRight;
    public GameObject rangeRightText;
    private GameObject user;
    private float rotZ;
    public bool inited = false;

    /// <summary>
    /// Update does nothing until Init or reset sets inited; Init also initialises DOTween.
    /// </summary>
    public void Init()
    {
        DOTween.Init();
        resetRange();

        user = this.gameObject;

        inited = true;
    }

    public void reset()
    {
        resetRange();
        user = this.gameObject;

        inited = true;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (inited == true)
        {
            // The roll in degrees, brought into -180..180, is mapped from -90..90 to 0..1, so 30
            // gives about 0.67.
            rotZ = user.transform.eulerAngles.z;
            if (rotZ > 180)
                rotZ -= 360;

            setRangeLeft(convertRange(-90, 90, 0, 1, rotZ));
            // Agent speed 0..1500 maps to 0..1, so a speed of 750 gives 0.5.
            setRangeRight(convertRange(0, 1500, 0, 1, user.GetComponent<NavMeshAgent>().speed));
        }
    }

    /**
	 * Affiche le cadre a 0
	 */
    private void resetRange()
    {
        rangeLeft.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(25, 0);
        rangeRight.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(19, 0);
    }

    /**
	 * Defini la valeur du cadre gauche (value est comprise entre 0 et 1)
	 */
    public void setRangeLeft(float value)
    {
        // Bar height is 0..420 and is clamped because input outside 0..1 gives values past those
        // ends.
        float finalValue = convertRange(0, 1, 0, 420, value);

        if (finalValue > 420)
            finalValue = 420;
        else if (finalValue < 0)
            finalValue = 0;

        rangeLeft.transform.GetComponent<RectTransform>().DOSizeDelta(new Vector2(25, finalValue), 0).SetEase(Ease.InOutExpo);


        // The label moves with the value, from -175 to 225, so 0.5 puts it at y 25.
        float textValue = convertRange(0, 1, -175, 225, value);

        rangeLeftText.transform.localPosition = new Vector3(rangeLeftText.transform.localPosition.x, textValue, rangeLeftText.transform.localPosition.z);
        // The value is mapped back to degrees, so 0.5 shows 0° and 1 shows 90°.
        rangeLeftText.GetComponent<Text>().text = Mathf.Round(convertRange(0, 1, -90, 90, value)) + "°";
    }

    /**
	 * Defini la valeur du cadre droit (value est comprise entre 0 et 1)
	 */
    public void setRangeRight(float value)
    {
        float finalValue = convertRange(0, 1, 0, 420, value);

        if (finalValue > 420)
            finalValue = 420;
        else if (finalValue < 0)
            finalValue = 0;

        // Duration 0 makes the size jump at once.
        rangeRight.transform.GetComponent<RectTransform>().DOSizeDelta(new Vector2(19, finalValue), 0).SetEase(Ease.InOutExpo);

        float textValue = convertRange(0, 1, -175, 225, value);

        rangeRightText.transform.localPosition = new Vector3(rangeRightText.transform.localPosition.x, textValue, rangeRightText.transform.localPosition.z);
        rangeRightText.GetComponent<Text>().text = Mathf.Round(value * 100) + "%";
    }

    /**
	 * Convertie une valeur sur une echelle donnee par une valeur sur une autre echelle personnalisable
	 */
    private float convertRange(float originalStart, float originalEnd, float newStart, float newEnd, float value)
    {
        // Equal original bounds divide by zero here.
        float scale = (newEnd - newStart) / (originalEnd - originalStart);

        return (newStart + ((value - originalStart) * scale));
    }
}
