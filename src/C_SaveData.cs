using UnityEngine;

public class C_SaveData : MonoBehaviour
{
    // Key format:
    // {Array/table key}_{Index/Row/Id key}_{Data key}

    // Item data appearance index
    private static string ItemAppearanceIndexPPKey = "ItemAppearanceIndex_{0}_{1}"; // ItemAppearanceIndex_Item ID_Item Set

    // Item star invested
    private static string ItemInvestedStarPPKey = "ItemInvestedStar_{0}_{1}"; // ItemInvestedStar_Item ID_Item Set

    public static C_SaveData Instance { get; private set; }

    void Awake()
    {
        // Singleton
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

    public int GetItemAppearanceIndex(string _id, int _set)
    {
        // Missing keys return -1, so callers can tell an item with no appearance chosen from index
        // 0.
        return PlayerPrefs.GetInt(string.Format(ItemAppearanceIndexPPKey, _id, _set), -1);
    }

    public int GetItemInvestedStar(string _id, int _set)
    {
        // Missing keys return 0 invested stars.
        return PlayerPrefs.GetInt(string.Format(ItemInvestedStarPPKey, _id, _set), 0);
    }
}
