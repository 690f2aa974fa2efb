/*
 * Completes the achievement on the first purchase, outside the main tutorial, of any item type
 * listed in itemTypeList.
 */
using System.Collections.Generic;
using Inspector;
using Social;

public class BuyItemAchievement : AchievementBase {

    [Inspect]
    public List<SubItemType> itemTypeList;

    public override void Start()
    {
        Manager<InventoryManager>.Instance.OnItemBought += OnItemBought;
    }

    void OnItemBought(object item)
    {
        if (Manager<TutorialManager>.Instance.IsInMainTutorial())
            return;

        foreach (SubItemType subItemType in itemTypeList)
        {
            if ((item as StoreProduct).itemType == subItemType)
            {
                // Progress is only ever raised here, so a later unmatched purchase leaves it at
                // 100.
                Progress = 100;
                break;
            }
        }
    }
}
