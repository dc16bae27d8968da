/*
 * Tracks the next level to play and shows it on the next-level button. The level is stored in
 * PlayerPrefs under CURRENT_LEVEL, defaulting to 1. The buttons start that level or a typed test
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgress : MonoBehaviour
{ 
    public static LevelProgress Instance { get; private set; }
     
    [SerializeField]
    Text nextLevelButtonText = default;
    
    [SerializeField]
    Sprite maxLevelSprite = default;
    
    [SerializeField]
    int maxLevel = default;
    
    [HideInInspector]
    public int currentLevel = default;

    [SerializeField]
    InputField testInput = default;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }

        currentLevel = PlayerPrefs.GetInt("CURRENT_LEVEL", 1);
        nextLevelButtonText.text = currentLevel.ToString();
    }
    private void OnEnable()
    {
        Refresh();
    }
     
    public void Refresh()
    { 
        nextLevelButtonText.text = currentLevel.ToString(); 
    }
    
    public void LevelIncrement()
    {
        currentLevel++;
        Refresh();
        // The new level is saved right away, so it survives a restart.
        PlayerPrefs.SetInt("CURRENT_LEVEL", currentLevel);
    }
    
    public void NextLevelButtonOnClick()
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayPlayButton(); 
        }
        // Levels up to and including maxLevel are playable. With maxLevel 30, level 31 shows the
        // info panel instead.
        if(currentLevel > maxLevel)
        {
            InfoPanel.Instance.ShowInfoPanel("Max Level Reached", "The story continues and more levels coming soon on the next update!", "Confirm", string.Empty, false, maxLevelSprite, -1);
        }
        else
        {  
            LevelAssistant.SelectDesign(currentLevel);
             
        }
    }

    public void TestLevelButtonOnClick()
    { 
        int level = 0;
        // Non-numeric input does nothing. A parsed number goes straight to SelectDesign, bypassing
        // the maxLevel check.
        if(int.TryParse(testInput.text, out level))
        {
            level = int.Parse(testInput.text);
            LevelAssistant.SelectDesign(level);
        }
    }
}
