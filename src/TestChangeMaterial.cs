/*
 * Replaces the main texture of a skinned mesh's material at startup.
 */
using UnityEngine;

public class TestChangeMaterial : MonoBehaviour
{
    [SerializeField] private SkinnedMeshRenderer rend;
    [SerializeField] private Texture tex;
    // Start is called before the first frame update
    void Start()
    {
        // Reading .material gives this renderer its own material instance, so other renderers that
        // share the material keep their texture.
        rend.material.mainTexture = tex;
    }

    void Update()
    {
        
    }
}
