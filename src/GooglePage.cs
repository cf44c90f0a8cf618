/*
 * makePage creates one page object under this transform and fills it through addLine, which stacks
 * TextMesh lines downward in the shared font and material. pageIndex picks which window of
 * resultsByPage results goes on the page.
 */
using UnityEngine;

/// <summary>
/// Builds a search-result page under SearchObject: the name searched, then the titles of one page
/// of results, with their links underlined and, when asked, their snippets.
/// </summary>
public class GooglePage : MonoBehaviour {

	public Font font;
	public Material fontMaterial;
	public int resultsByPage = 3;

	public GameObject makePage(UserProfil profil, bool showSnippets, bool titlesOnly, int pageIndex) {
		GameObject page = new GameObject("Page" + pageIndex);
		page.transform.parent = transform;
		page.AddComponent<SpriteRenderer>();
		addLine(page, "Name", profil.name, 0, 30);

		int line = 1;
		// With 7 results and 3 a page, page 2 holds only result 6. A page past the end holds only
		// the name line.
		int last = Mathf.Min(profil.results.Count, (pageIndex + 1) * resultsByPage);
		for (int i = pageIndex * resultsByPage; i < last; i++) {
			GameObject title = addLine(page, "Title" + i, profil.results[i].title, line++, 24);
			if (!titlesOnly) {
				title.AddComponent<Underline>().makeUnderline(fontMaterial, font);
				addLine(page, "Link" + i, profil.results[i].link, line++, 18);
				if (showSnippets) {
					addLine(page, "Snippet" + i, profil.results[i].snippet, line++, 18);
				}
			}
		}
		return page;
	}

	GameObject addLine(GameObject page, string name, string text, int line, int size) {
		GameObject item = new GameObject(name);
		item.transform.parent = page.transform;
		item.transform.localPosition = new Vector3(-0.45f, 0.45f - line * 0.08f, 0f);
		TextMesh mesh = item.AddComponent<TextMesh>();
		mesh.font = font;
		mesh.fontSize = size;
		mesh.characterSize = 0.01f;
		mesh.text = text;
		mesh.GetComponent<MeshRenderer>().material = fontMaterial;
		return item;
	}
}
