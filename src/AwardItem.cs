/*
 * Grants a store product as a special-event step reward, as many times as quantity says, then
 * reports completion through AwardDone. IsItem checks whether the product is item-typed and is
 * named by the inspector attribute on quantity.
 */
using System.Collections.Generic;
using UnityEngine;

// This SpecialEventReward calls a store product Award() function when invoked

public class AwardItem : SpecialEventStepReward
{
	public StoreProduct itemToAward;
	static Dictionary<string, int> kr;

	[Inspector.Inspect("IsItem", true)]
  public int quantity = 1;

	public AwardItem()
	{

	}

	public override void Award()
	{
	    // With a quantity of zero or less the loop grants nothing, yet AwardDone still runs.
	    for(int i = 0; i < quantity; i++)
	    {
        itemToAward.Award();
      }
		if (awardOnNextResultScreen) {
			switch(Manager<SpecialEventManager>.Instance.ActiveEvent.eventName){
			case "HALLOWEEN":
				break;
			case "HOLIDAY":
				break;
			}

		}
		AwardDone();
	}

	void OnClosePrompt (object sender, object value)
	{
		AwardDone();
	}

    public bool IsItem()
    {
        if(itemToAward != null && itemToAward.type == StoreProductType.Item)
        {
            return true;
        }

        return false;
    }
}
