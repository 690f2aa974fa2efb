/*
 * Tracks which item types the player has bought, saved in the active profile, and sets Progress to
 * the share of all SubItemType values covered so far.
 */
using UnityEngine;
using System.Collections.Generic;
using Social;

public class BuyAllItemsAchievements : AchievementBase {

    //keep whatever item we buy
    List<SubItemType> itemBought;

    public override void Start()
    {
        if (Preference.ActiveProfile.HasKey("ACHIEVEMENT_BuyAllItemsAchievements"))
            itemBought = Preference.ActiveProfile.GetValue<List<SubItemType>>("ACHIEVEMENT_BuyAllItemsAchievements");
        else
            itemBought = new List<SubItemType>();

        Manager<InventoryManager>.Instance.OnItemBought += OnItemBought;
    }

    void OnItemBought(object item)
    {
        // Only a new type is added and saved, so buying the same type twice leaves the count
        // unchanged.
        if (itemBought.IndexOf((item as StoreProduct).itemType) == -1)
        {
            itemBought.Add((item as StoreProduct).itemType);
            Preference.ActiveProfile.SetValue("ACHIEVEMENT_BuyAllItemsAchievements", itemBought);
        }

        //check if enough progress
        Progress = (itemBought.Count / (float)SubItemType.Count) * 100;
        
        // Progress is recomputed on every purchase, so 3 types of 12 gives 25. At exactly 100 the
        // purchase handler is removed.
        if(Progress == 100)
            Manager<InventoryManager>.Instance.OnItemBought -= OnItemBought;
    }
}
