using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColoredBackground : MonoBehaviour {
	private static ColoredBackground main;
	public  float  delay = 0.3f;

	private Image  image;
	public  Color  emptyColor;
	private Color  currentColor;
	private Color  targetColor;
	private float  actionTime;

    void Awake()
    {
        image = GetComponent<Image>();
        // Until the first target is set, the image keeps its own colour.
        currentColor = targetColor = image.color;
        // The last instance to wake becomes main; the static setters need one awake instance.
        main = this;
    }

    void Update () {
        // Eases from the colour at the last SetTargetColor to the target over delay seconds.
        image.color = Color.Lerp(currentColor, targetColor, (Time.unscaledTime - actionTime) / delay);
	}

	public static void SetTargetColor(Color color, float power) {
		main.currentColor = main.image.color;
        // power 0 gives emptyColor, 1 gives color, 0.5 halfway; Color.Lerp clamps it.
        main.targetColor  = Color.Lerp(main.emptyColor, color, power);
        main.actionTime = Time.unscaledTime;
	}

	public static void SetEmpty() {
		SetTargetColor(main.emptyColor, 1);
	}
}
