/*
 * Tracks star investment per model set for items kept in a static registry, and swaps which model
 * holders are shown. Awake registers the item, shows each set's default holder and hides every
 * unlockable holder; Start then calls Initialise, which loads invested stars and a saved
 * appearance index from C_SaveData for each set. An item is completed when every set has reached
 * its required stars, and completed items point to their nextItems, which NextUnlockableItems
 * collects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnlockableItem : MonoBehaviour
{
    [Serializable]
    public class Set
    {
        /// <summary>
        /// Holder shown until a saved appearance replaces it; may be null.
        /// </summary>
        public UnlockableItemModelHolder defaultModelHolder;

        public int requiredStar = 1;

        [HideInInspector]
        public int investedStar;

        public List<UnlockableItemModelHolder> unlockableModelHolders = new List<UnlockableItemModelHolder>();
    }

    /// <summary>
    /// Every item that wakes registers here until it is destroyed, and the list is used to find
    /// which items come next.
    /// </summary>
    private static List<UnlockableItem> allUnlockableItems = new List<UnlockableItem>();

    [SerializeField]
    private string id;

    [SerializeField]
    private List<UnlockableItem> nextItems;

    [Header("Models")]
    [SerializeField]
    private List<Set> sets;

    public bool Completed
    {
        get
        {
            foreach (var set in sets)
            {
                // An empty sets list makes the item count as completed.
                if (set.investedStar < set.requiredStar) return false;
            }
            return true;
        }
    }

    public bool NextItemsCompleted
    {
        get
        {
            foreach (var next in nextItems)
            {
                if (!next.Completed) return false;
            }
            return true;
        }
    }

    public static List<UnlockableItem> NextUnlockableItems
    {
        get
        {
            // An incomplete item is only offered itself when it has this id, giving a starting
            // point before anything is completed.
            string defaultId = "LivingRoom_Chair";
            List<UnlockableItem> items = new List<UnlockableItem>();
            foreach (var item in allUnlockableItems)
            {
                if (item.Completed)
                {
                    foreach (var next in item.nextItems)
                    {
                        // Example: A is completed with nextItems B and C, and C is completed too,
                        // so only B is added.
                        if (next.Completed) continue;

                        items.Add(next);
                    }
                }
                else if (item.id == defaultId)
                {
                    items.Add(item);
                }
            }
            return items;
        }
    }

    public string Id
    {
        get { return id; }
    }

    void Awake()
    {
        // A duplicate id only logs a warning; the item is still registered.
        if (allUnlockableItems.Any(x => x.id == id)) Debug.LogWarning("UnlockableItem has duplicated id " + id);
        allUnlockableItems.Add(this);

        for (int i = 0; i < sets.Count; i++)
        {
            Set set = sets[i];

            if (set.defaultModelHolder != null) set.defaultModelHolder.ToggleAllModelActiveState(true);

            // Walking backwards lets RemoveAt drop null entries without skipping the element that
            // shifts into the freed slot.
            for (int j = set.unlockableModelHolders.Count - 1; j >= 0; j--)
            {
                List<UnlockableItemModelHolder> list = set.unlockableModelHolders;

                UnlockableItemModelHolder model = list[j];
                if (model != null)
                {
                    model.ToggleAllModelActiveState(false);
                }
                else
                {
                    list.RemoveAt(j);
                }
            }
        }
    }

    private void Start()
    {
        Initialise();
    }

    void OnDestroy()
    {
        allUnlockableItems.Remove(this);
    }

    public void Initialise()
    {
        C_SaveData saveData = C_SaveData.Instance;
        if (saveData == null)
        {
            Debug.LogError("No C_SaveData instance found.");
            return;
        }

        for (int i = 0; i < sets.Count; i++)
        {
            Set set = sets[i];
            set.investedStar = saveData.GetItemInvestedStar(id, i);
            int appearanceIndex = saveData.GetItemAppearanceIndex(id, i);

            // A negative saved index keeps the default holder shown.
            if (appearanceIndex >= 0)
            {
                // Example: with two unlockable holders, index 1 is shown and index 2 only logs a
                // warning.
                if (set.unlockableModelHolders.Count - 1 >= appearanceIndex)
                {
                    if (set.defaultModelHolder != null) set.defaultModelHolder.ToggleAllModelActiveState(false);
                    set.unlockableModelHolders[appearanceIndex].ToggleAllModelActiveState(true);
                }
                else
                {
                    Debug.LogWarning(string.Format("UnlockableItem({0}_Set{1}) unlockableModels do not have model {2}", id, i, appearanceIndex));
                }
            }
        }
    }
}
