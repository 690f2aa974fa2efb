/*
 * Completes on a win whose player mash uses only part ids from partIds in all six body slots and,
 * taken together, uses every listed id.
 */
using Social;
using System.Collections.Generic;
using Inspector;

public class SpecificMashAchievement : AchievementBase {

    [Inspect]
    public List<int> partIds;

    private List<int> partUsedInCharacter;

    public override void Start()
    {
        CombatManager.OnCombatWon += OnCombatWon;
        base.Start();
    }

    public void OnCombatWon()
    {
        bool validate = false;
        // Rebuilt on each win, since ValidatePart adds to it.
        partUsedInCharacter = new List<int>();
        MashedCharacterData mashData = Manager<CombatManager>.Instance.playerMashData;

        // The && chain stops at the first slot outside partIds. With partIds {1, 2}, slots
        // 1,1,2,2,1,2 pass, while six slots of 1 give one used id against two listed and fail.
        if(ValidatePart(mashData.headId) && ValidatePart(mashData.leftArmId) && ValidatePart(mashData.rightArmId) && 
            ValidatePart(mashData.chestId) && ValidatePart(mashData.leftLegId) && ValidatePart(mashData.rightLegId) && partUsedInCharacter.Count == partIds.Count)
        {
            validate = true;
        }

        if (validate)
        {
            Progress = 100;
            CombatManager.OnCombatWon -= OnCombatWon;
        }
    }

    public bool ValidatePart(int partId)
    {
        if (partIds.IndexOf(partId) != -1)
        {
            if (partUsedInCharacter.IndexOf(partId) == -1)
                partUsedInCharacter.Add(partId);
            return true;
        }
        return false;
    }
}
