/*
 * Keeps one persistent DB_CutSceneAudio instance holding an inspector-filled list of cut scene
 * audio entries; later copies destroy themselves.
 */
using UnityEngine;

public class DB_CutSceneAudio : MonoBehaviour
{
    public static DB_CutSceneAudio Instance { get; private set; }

    [SerializeField]
    private System.Collections.Generic.List<D_CutSceneAudio> audios = new System.Collections.Generic.List<D_CutSceneAudio>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
