/*
 * Loads per-level reward lists from the JsonData/LevelReward resource at Awake and maps reward
 * item ids to sprites assigned in the Inspector. A reward list is looked up by level, and that
 * list can then be turned into a set of distinct icons for display. The first instance is kept
 * across scene loads, and later copies destroy their GameObject.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class DB_LevelReward : MonoBehaviour
{
    #region Fields and Properties

    public static DB_LevelReward Instance { get; private set; }

    /// <summary>
    /// Each sprite field serves one ItemID in the switches below, and the names do not always
    /// match: firework uses yarnBallSprite, glove uses hammerSprite and pearl uses tokenSprite.
    /// </summary>
    [Header("Icons")]
    [SerializeField]
    private Sprite coinSprite;

    [SerializeField]
    private Sprite heartSprite;

    [SerializeField]
    private Sprite yarnBallSprite;

    [SerializeField]
    private Sprite hammerSprite;

    [SerializeField]
    private Sprite tornadoSprite;

    [SerializeField]
    private Sprite extraMoveSprite;

    [SerializeField]
    private Sprite paintBrushSprite;

    [SerializeField]
    private Sprite tokenSprite;

    /// <summary>
    /// Public and filled at Awake, so other code can read or change it directly.
    /// </summary>
    public List<D_LevelReward> levelRewards = new List<D_LevelReward>();


    #endregion

    #region Unity Defaults

    private void Awake()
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

        ReadJsonData();
    }

    #endregion

    #region Database Management

    /// <summary>
    /// No entries are skipped and duplicate levels are kept, although only the first entry for a
    /// level is ever returned.
    /// </summary>
    private void ReadJsonData()
    {
        levelRewards.Clear();

        D_LevelReward_JsonData[] rewardJsonDatas = JsonArray<D_LevelReward_JsonData>.GetJsonArray("JsonData/LevelReward");

        foreach (D_LevelReward_JsonData data in rewardJsonDatas)
        {
            levelRewards.Add(new D_LevelReward
            {
                level = data.level,
                rewards = data.rewards,
            });
        }
    }

    #endregion

    #region Type | Function()

    /// <summary>
    /// Returns the stored rewards array itself, so a caller that changes it changes the database;
    /// an unlisted level returns null.
    /// </summary>
    public RewardContent[] GetLevelBonusRewards(int _level)
    {
        for (int i = 0; i < levelRewards.Count; i++)
        {
            if (levelRewards[i].level == _level)
            {
                return levelRewards[i].rewards;
            }
        }

        return null;
    }

    /// <summary>
    /// Any ItemID without a case returns null.
    /// </summary>
    public Sprite GetSpriteByReward(ItemID _itemID)
    {
        switch (_itemID)
        {
            case ItemID.coin:
                {
                    return coinSprite;
                }
            case ItemID.life:
                {
                    return heartSprite;
                }
            case ItemID.firework:
                {
                    return yarnBallSprite;
                }
            case ItemID.glove:
                {
                    return hammerSprite;
                }
            case ItemID.tornado:
                {
                    return tornadoSprite;
                }
            case ItemID.extramoves:
                {
                    return extraMoveSprite;
                }
            case ItemID.paint:
                {
                    return paintBrushSprite;
                }
            case ItemID.pearl:
                {
                    return tokenSprite;
                }
            default:
                {
                    return null;
                }
        }
    }

    /// <summary>
    /// Builds a deduplicated icon list in first-appearance order, for example rewards coin, life,
    /// coin give coinSprite then heartSprite. Item ids with no case are skipped, and a null array
    /// throws.
    /// </summary>
    public List<Sprite> GetSpriteSetByReward(RewardContent[] _rewardContent)
    {
        List<Sprite> sprites = new List<Sprite>();

        for (int i = 0; i < _rewardContent.Length; i++)
        {
            switch (_rewardContent[i].reward)
            {
                case ItemID.coin:
                    {
                        // Contains compares sprite references, so two ItemIDs sharing one sprite
                        // asset would add it once.
                        if (!sprites.Contains(coinSprite))
                        {
                            sprites.Add(coinSprite);
                        }
                        break;
                    }
                case ItemID.life:
                    {
                        if (!sprites.Contains(heartSprite))
                        {
                            sprites.Add(heartSprite);
                        }
                        break;
                    }
                case ItemID.firework:
                    {
                        if (!sprites.Contains(yarnBallSprite))
                        {
                            sprites.Add(yarnBallSprite);
                        }
                        break;
                    }
                case ItemID.glove:
                    {
                        if (!sprites.Contains(hammerSprite))
                        {
                            sprites.Add(hammerSprite);
                        }
                        break;
                    }
                case ItemID.tornado:
                    {
                        if (!sprites.Contains(tornadoSprite))
                        {
                            sprites.Add(tornadoSprite);
                        }
                        break;
                    }
                case ItemID.extramoves:
                    {
                        if (!sprites.Contains(extraMoveSprite))
                        {
                            sprites.Add(extraMoveSprite);
                        }
                        break;
                    }
                case ItemID.paint:
                    {
                        if (!sprites.Contains(paintBrushSprite))
                        {
                            sprites.Add(paintBrushSprite);
                        }
                        break;
                    }
                case ItemID.pearl:
                    {
                        if (!sprites.Contains(tokenSprite))
                        {
                            sprites.Add(tokenSprite);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        return sprites;
    }

    #endregion
}
