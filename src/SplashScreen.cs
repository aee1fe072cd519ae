using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the logo from the system language: Russian gets ruLogo and everything else gets enLogo.
/// </summary>
public class SplashScreen : MonoBehaviour {

    public Image gameName;
    public Image loader;
    public Text loadingLabel;
    public Sprite ruLogo;
    public Sprite enLogo;

    float t;
    // Use this for initialization
    public void Start () {
        t = 0;
        if (Application.systemLanguage == SystemLanguage.Russian) {
            gameName.sprite = ruLogo;
        } else {
            gameName.sprite = enLogo;
        }
        // With a save present the game starts at once, and Update is switched off. Otherwise a
        // loading label shows until Update starts the game after 2 seconds.
        if (Saves.isSaveCreated()) {
            LoadAppMediator.instance.StartGame();
            loadingLabel.gameObject.SetActive(false);
            enabled = false;
        } else {
            loadingLabel.text = Localization.localize("str_loading");
        }
    }
    
    // Update is called once per frame
    public void Update () {
        // Once t passes 2 this returns early, so the start block below runs at most once from
        // Update.
        if (t > 2) {
            return;
        }
        t += Time.deltaTime;
        if (t > 2) {
            LoadAppMediator.instance.StartGame();
            loadingLabel.gameObject.SetActive (false);
        }
    }
}
