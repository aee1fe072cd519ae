/*
 * Base class for UI windows and popups, driven by a state machine that starts in the appear state.
 * Start places the window off screen, and each Update slides it in over apearTime before moving to
 * the work state. hideSelf switches to the disappear state and plays the slide back; the object is
 * then destroyed and WinManager activates the current window. addPopup places another window under
 * this one, behind a dim overlay whose alpha follows the same animation.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void Callback();

public class Window : MonoBehaviour {

    /// <summary>
    /// Only the first three values are given explicitly; the rest follow as 3, 4 and 5 and are used
    /// by QuizWin.
    /// </summary>
    public enum eWinState  {
        WinStateAppear = 0,
        WinStateDisappear = 1,
        WinStateWork = 2,
        WinStateVariantClicked,
        WinStateResultWinShow,
        WinStateLoseWinShow
        
    };
    
    public enum eTranslation {
        TranslationNone,
        TranslationTop,
        TranslationBottom,
        TranslationLeft,
        TranslationRight
    };
    
    public class WindowFSM : FiniteStateMachine<eWinState>
    {
    };
    
    protected WindowFSM windowFSM;
    /// <summary>
    /// Dim overlay that addPopup sets on the popup; it fades with the animation and is destroyed
    /// when the popup hides.
    /// </summary>
    protected Image shadow;
    
    public WinType winType{get; protected set;}
    eTranslation apearTranslation;
    public float apearTime = 0.2f;
    float apearDeltaTime;
    bool isAppearAnim = true;
    public GameObject loaderObj;

    protected Image image;
    
    public virtual void Start () {
        image = GetComponent<Image> ();
        windowFSM = new WindowFSM();
        windowFSM.AddTransition(eWinState.WinStateAppear, eWinState.WinStateWork, null);
        windowFSM.AddTransition(eWinState.WinStateWork, eWinState.WinStateDisappear, null);
        // Only appear-to-work and work-to-disappear exist here; subclasses add more transitions
        // after calling base.Start.
        windowFSM.Initialise(eWinState.WinStateAppear);
        // If setAnimation was never called, apearTranslation stays TranslationNone and the first
        // animation frame ends the appear state at once.
        startAnimateTranslation();
    }

    public virtual void active() {
    }

    public virtual void dontActive() {
    }

    public virtual void Update() {
        if (windowFSM.GetState() == eWinState.WinStateAppear) {
            animateTranslation ();
        } else if(windowFSM.GetState() == eWinState.WinStateDisappear) {
            animateTranslation ();
        }
    }

    public void showLoader() {
        GameObject prefab = WinManager.instance.getPrefab ("Prefabs/Popups/Loader");
        loaderObj = Instantiate (prefab) as GameObject;
        addPopup (loaderObj.GetComponent<Image> (), Window.eTranslation.TranslationBottom);
    }
    
    public void hideLoader() {
        if (loaderObj != null) {
            loaderObj.GetComponent<Window> ().hideSelf (Window.eTranslation.TranslationBottom);
        }
        // Cleared even when no loader exists, so a second call does nothing.
        loaderObj = null;
    }

    public void hideSelf(Window.eTranslation translation) {
        apearDeltaTime = 0;
        windowFSM.Advance(eWinState.WinStateDisappear);
        setAnimation(translation, false);
    }
    
    public void addPopup(Image popup, eTranslation translation) {
        GameObject obj = new GameObject();
        // The overlay is parented before the popup, so the popup, as the later sibling, draws
        // above it.
        obj.transform.SetParent(transform, false);
        Image blackImg = obj.AddComponent<Image>();
        blackImg.color = new Color(0, 0, 0, 0.2f);
        blackImg.rectTransform.sizeDelta = new Vector2(10000, 10000);
        popup.transform.SetParent(transform, false);
        Window win = popup.gameObject.GetComponent<Window>();
        // Called right after the popup is instantiated and before its Start runs, so Start sees
        // this translation.
        win.setAnimation(translation, true);
        win.shadow = blackImg;
    }
    
    public void setAnimation(eTranslation translation, bool _isAppearAnim = true) {
        image = GetComponent<Image> ();
        apearTranslation = translation;
        isAppearAnim = _isAppearAnim;
    }
    
    protected void startAnimateTranslation() {
        apearDeltaTime = 0;
        Vector2 rectPos = image.rectTransform.anchoredPosition;
        switch (apearTranslation) {
        case Window.eTranslation.TranslationBottom: {
            rectPos.y = -image.rectTransform.rect.width;
        }
            break;
            
        case Window.eTranslation.TranslationTop: {
            rectPos.y = image.rectTransform.rect.width;
        }
            break;
            
        default:
            break;
        }
        image.rectTransform.anchoredPosition = rectPos;
    }
    
    protected void animateTranslation () {
        apearDeltaTime += Time.deltaTime;
        if (apearDeltaTime >= apearTime) {
            apearDeltaTime = apearTime;
            endTranslation();
        }

        // f falls from 1 to 0 while appearing and rises from 0 to 1 while hiding. Example:
        // apearTime 0.2 with 0.05 elapsed while appearing gives f 0.75 and an overlay alpha of
        // 0.05.
        float f = isAppearAnim ? (apearTime - apearDeltaTime) / apearTime : 1 - (apearTime - apearDeltaTime) / apearTime;
        if (shadow) {
            shadow.color = new Color(0, 0, 0, (1 - f) * 0.2f);
        }
        Vector2 rectPos = image.rectTransform.anchoredPosition;
        switch (apearTranslation) {
        case Window.eTranslation.TranslationBottom: {
            rectPos.y = -image.rectTransform.rect.width * f;
        }
            break;
            
        case Window.eTranslation.TranslationTop: {
            rectPos.y = image.rectTransform.rect.width * f;
        }
            break;
            
        case Window.eTranslation.TranslationNone:
            // With no translation, the state ends on the first animation frame.
            endTranslation();
            break;
            
        default:
            break;
        }
        
        image.rectTransform.anchoredPosition = rectPos;
    }
    
    void endTranslation() {
        if (isAppearAnim) {
            windowFSM.Advance(eWinState.WinStateWork);
        } else {
            if (shadow) {
                Destroy (shadow);
            }
            Destroy (gameObject);
            WinManager.instance.ActiveCurrent ();
        }
    }

    protected void dontActiveBtn(Button btn, Image img) {
        Animator anim = btn.GetComponent<Animator> ();
        if (anim) {
            anim.enabled = false;
        }
        // Greys the given image and disables the button; the button's own image becomes fully
        // transparent.
        img.color = new Color (0.69803923f, 0.69803923f, 0.69803923f);
        btn.enabled = false;
        Image btnImg = btn.GetComponent<Image> ();
        btnImg.color = new Color (btnImg.color.r, btnImg.color.g, btnImg.color.b, 0.0f);
    }

    protected void dontActiveBtn(Button btn) {
        Animator anim = btn.GetComponent<Animator> ();
        if (anim) {
            anim.enabled = false;
        }
        // Like the overload above, but greys the button's own image instead.
        btn.image.color = new Color (0.69803923f, 0.69803923f, 0.69803923f);
        btn.enabled = false;
    }

    public virtual void backClicked() {
        WinManager.instance.goToBackWin();
        SoundManager.instanse.clickSound();
    }
}
