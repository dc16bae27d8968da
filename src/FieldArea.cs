/*
 * Keeps the game field's rectangle in static fields so other code can read it without a reference.
 * On enable it registers itself as main, refreshes those values and then tells the camera the
 * screen was resized.
 */
using UnityEngine;
using Yurowm.GameCore;

[RequireComponent (typeof (RectTransform))]
public class FieldArea : MonoBehaviour {
    static FieldArea _main;
    public static FieldArea main {
        get {
            // Lazy lookup finds any FieldArea in the scene if none has been enabled yet; OnEnable
            // later overrides it.
            if (!_main)
                _main = FindObjectOfType<FieldArea>();
            return _main;
        }
        set { _main = value; }
    }
    public static Vector2 position = new Vector2();
    public static Vector2 size = new Vector2();
    public static Vector2 screen_size = new Vector2();

    RectTransform rect;
    void Awake() {
        rect = transform.rect();

        var img = GetComponent<UnityEngine.UI.Image>();
        if (img)
            img.enabled = false;
    }

    void OnEnable() {
        main = this;
        // The static values are refreshed before the camera's resize handler is called.
        UpdateParameters();
        GameCamera.main.OnScreenResize();
    }

    public void UpdateParameters() {
        position = rect.anchoredPosition;
        // screen_size is the parent rect's size, not the device screen size.
        screen_size = rect.parent.rect().rect.size;
        size = rect.rect.size;
    }
}
