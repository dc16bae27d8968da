/*
 * Each time the object is enabled, sets the Slider's value from the PlayerPrefs float stored under
 * key, which is 0 when the key is missing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof(Slider) )]
public class SliderValueFromMemory : MonoBehaviour
{
    public string key = string.Empty;
    private Slider        slider;
    
    void Awake()
    {
        slider = GetComponent<Slider>();
    }

    private void OnEnable()
    {
        slider.value = PlayerPrefs.GetFloat(key);
    }
}
