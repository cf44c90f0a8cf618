using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform cube;
    public float duration = 4;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);

		// Move the cube along the X axis, while also rotating it.
		// Halfway through, change its color while rotation and motion continue.
		// Once finished, loop forever going back and forth.
		Sequence s = DOTween.Sequence();
		// SetRelative moves 6 units from the current position rather than to x = 6.
		s.Append(cube.DOMoveX(6, duration).SetRelative().SetEase(Ease.InOutQuad));

		// Two yoyo loops of half the duration turn to 45 degrees and back while the move runs.
		s.Insert(0, cube.DORotate(new Vector3(0, 45, 0), duration/2, RotateMode.Fast)
			.SetEase(Ease.InQuad)
			.SetLoops(2, LoopType.Yoyo));
		
		s.Insert(duration/2, cube.GetComponent<Renderer>().material.DOColor(Color.yellow, duration/2));

		// -1 loops forever, and Yoyo plays the whole sequence backwards on each odd pass.
		s.SetLoops(-1, LoopType.Yoyo);
    }
}
