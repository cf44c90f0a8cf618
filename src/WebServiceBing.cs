using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the server found for a name: the name on the first line of its answer, then one result a
/// line, title, link and snippet separated by tabs.
/// </summary>
public class UserProfil {
	public string name;
	public List<SearchResult> results = new List<SearchResult>();
}

public class SearchResult {
	public string title;
	public string link;
	public string snippet;
}

/// <summary>
/// Asks the experience's server for the name, keeps the answer in userProfil, then has Zone1 build
/// the result pages.
/// </summary>
public class WebServiceBing : MonoBehaviour {

	public UserProfil userProfil;

	public void MakeRequest(string name) {
		StartCoroutine(request(name));
	}

	IEnumerator request(string name) {
		WWW www = new WWW(GetComponent<Search>().getUrl() + "search?name=" + WWW.EscapeURL(name));
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("Search failed: " + www.error);
			yield break;
		}
		userProfil = parse(www.text);
		GameObject.Find("GameObject").GetComponent<Zone1>().initResults();
	}

	UserProfil parse(string text) {
		string[] lines = text.Replace("\r", "").Split('\n');
		UserProfil profil = new UserProfil();
		profil.name = lines[0];
		for (int i = 1; i < lines.Length; i++) {
			string[] fields = lines[i].Split('\t');
			if (fields.Length == 3) {
				SearchResult result = new SearchResult();
				result.title = fields[0];
				result.link = fields[1];
				result.snippet = fields[2];
				profil.results.Add(result);
			}
		}
		return profil;
	}
}
