/*
 * Downloads a config text in a coroutine and passes it to the callback only when the request
 * reports no error; on failure nothing is called.
 */
using System.Collections;
using UnityEngine;

public class WebLoader : MonoBehaviour {

    public static WebLoader instanse;

    public void Awake() {
        instanse = this;
    }

    public void loadConfig(string link, SaveNewConfigText saveNewConfigText) {
        StartCoroutine(load(link, saveNewConfigText));
    }

    IEnumerator load(string link, SaveNewConfigText saveNewConfigText) {
        WWW www = new WWW(link);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            saveNewConfigText(www.text);
        }
    }
}
