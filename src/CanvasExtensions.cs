/*
 * Fits a RawImage inside the nearest RectTransform above it while keeping the texture's aspect
 * ratio, with an optional fractional margin, and writes the result into the image's sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;

static class CanvasExtensions
{
    public static Vector2 SizeToParent(this RawImage image, float padding = 0f) {
        RectTransform parent = image.transform.parent.GetComponentInParent<RectTransform>();
        RectTransform imageTransform = image.GetComponent<RectTransform>();
        
        // With no RectTransform above the image, the current size is returned unchanged.
        if(!parent) return imageTransform.sizeDelta;

        // Padding is a fraction of the parent size, so 0.1 makes the image fill at most 90%.
        padding = 1f - padding;
        
        float w = 0f, h = 0f;
        
        float ratio = (float)image.texture.width/(float)image.texture.height;
        
        Rect rect = new Rect(0,0, parent.rect.width, parent.rect.height);
        
        // A z rotation of 90 or 270 degrees (270 % 180 == 90) swaps the bounds, because the image
        // is drawn on its side.
        if (Mathf.RoundToInt(imageTransform.eulerAngles.z) % 180 == 90) {
            //Invert the bounds if the image is rotated
            rect.size = new Vector2(rect.height, rect.width);
        }
        
        //Size by height first
        h = rect.height * padding;
        w = h * ratio;
        
        //If it doesn't fit, fallback to width;
        if (w > rect.width * padding) {
            w = rect.width * padding;
            h = w / ratio;
        }
        
        imageTransform.sizeDelta = new Vector2(w, h);
        return imageTransform.sizeDelta;
    }
}
