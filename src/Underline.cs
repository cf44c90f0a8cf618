/*
 * Underlines a TextMesh by adding a child TextMesh made of underscores, whose count scales with
 * the parent text's measured width.
 */
using UnityEngine;

public class Underline : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

	public void makeUnderline( Material fontMaterial, Font font){
		TextMesh reference = transform.GetComponent<TextMesh>();
		float size = GetWidthTextMesh(reference);
		
		GameObject text = new GameObject();
		text.transform.parent = transform;
		text.transform.localPosition = new Vector3(0f, 0f, 0f);
		text.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		text.transform.localScale = new Vector3(0.23f,1f,1f);
		text.AddComponent<TextMesh>();
		TextMesh item = text.GetComponent<TextMesh>();
		// Converts 0–255 channel values to Unity's 0–1 range.
		item.color = new Color(convertColor(26f), convertColor(13f), convertColor(171f));
		item.fontSize = 24;
		item.GetComponent<MeshRenderer>().material = fontMaterial;
		item.font = font;
		item.text = "";
		// One underscore per 0.3 units of width: a width of 1.0 gives i = 0, 0.3, 0.6 and 0.9, so
		// four underscores.
		for(float i = 0; i < size; i+=0.3f){
			item.text += "_" ;
		}
	}

	public float GetWidthTextMesh(TextMesh mesh){
		float totalLength = 0;
		
		Font font = mesh.font;
		string text = mesh.text;
		
		CharacterInfo characterInfo;
		char c;

		for(int i=0; i<text.Length; i++) {
			c = text[i];
			
			// Characters the font cannot supply at this size and style add no width.
			if(font.GetCharacterInfo(c, out characterInfo, mesh.fontSize, mesh.fontStyle)){
				totalLength += characterInfo.advance;
			}
		}
		
		// Sums glyph advances and scales them by characterSize and 0.1 to get the width.
		return totalLength * mesh.characterSize * 0.1f;
	}

	public float convertColor(float value){
		return value / 255;
	}
}
