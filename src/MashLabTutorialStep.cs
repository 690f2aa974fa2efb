/*
 * Scripts the mash lab stage of the main tutorial as one ordered list of actions. The player swaps
 * a chest part onto their hero, then passes through the story selector, the level screen and the
 * item loadout prompt, and the list ends when the combat HUD opens. Each screen follows the same
 * pattern: disable its other buttons, allow only one hero, story, node or item, put a hand visual
 * with handle 1 on the target, wait for an event, then remove the hand. Screen getters such as
 * UIManager.GetInstance<MashLabScreen> are passed as method groups, so they are not called while
 * the list is built.
 */
using System;
using UI;

public class MashLabTutorialStep : TutorialStep
{
	public MashLabTutorialStep(int stepID) : base( stepID )
	{ }

	public override void Init()
	{
		base.Init();

		// Any stored "PlayerConfigurations" key on the active profile is deleted before the script
		// is queued; the HasKey check means a profile without the key is left alone.
		if(Preference.ActiveProfile.HasKey("PlayerConfigurations"))
			Preference.ActiveProfile.DeleteKey("PlayerConfigurations");

		//Show local player groot
		actionList.Add( new SetValue<int>( Manager<MashLabManager>.Instance.GetInstance, "overridePreviewHeroID", 2 ) ); //Set to groot

		// The && short-circuits, so GetTutorial is not called when tutorials are disabled. Only a
		// first-step launch queues these four loading actions; otherwise the list starts at the
		// MashLabScreenInitDone wait.
		if(Manager<TutorialManager>.Instance.tutorialEnabled && Manager<TutorialManager>.Instance.GetTutorial( ETutorials.MAIN ).launchingFirstStep)
		{
			actionList.Add( new SetPlayerMashData(3) ); // Set player data to spiderman
			// This step queues no SuspendSave(false); the matching call is near the end of
			// SecondFightTutorialStep.
			actionList.Add( new SuspendSave( true ) );
			actionList.Add( new WaitForEvent( "OnLoadingScreenComplete" ) );
			actionList.Add( new LoadMashLab() );
		}
		actionList.Add( new WaitForEvent( "MashLabScreenInitDone" ) );
		// Ten buttons are disabled, BTNNext among them, which is enabled again after the chest
		// swap.
		actionList.Add( new DisableButton( typeof( MashLabScreen ),
			                   new string[]
			{
				"ContainerRight/Buttons/BTNShuffle",
				"LockedCharacter/ContainerLeft/Frame/BTNPrice",
				"ContainerLeft/SelectorMask/SelectorContainer/BTN_Cart",
				"ContainerLeft/BTNShop",
				"ContainerLeft/BTNMenu",
				"ContainerRight/Buttons/BTNNext",
				"ContainerRight/Buttons/BTNPicture",
				"ContainerRight/Stats/BTN_Info",
				"LockedCharacter/ContainerRight/Promo/BTNPrice",
				"LockedCharacter/ContainerRight/Promo/BTNClose"
			}, true ) );
		actionList.Add( new Wait( 0.25f ) );
		// Hero 4 is both the only enabled hero and the one ShowTutorialTapOnHero marks with handle
		// 1; RemoveVisualOnUI(1) after OnHeroClicked removes that mark.
		actionList.Add( new CallFunction( UIManager.GetInstance<MashLabScreen>, "DisableAllHeroesExceptOne", 4 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<MashLabScreen>, "ShowTutorialTapOnHero", 4, 1 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<MashLabScreen>, "DisableCarrousel" ) );
		actionList.Add( new WaitForEvent( "OnHeroClicked" ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
		// The same call is made again with -1 in place of 4 once the hero has been clicked.
		actionList.Add( new CallFunction( UIManager.GetInstance<MashLabScreen>, "DisableAllHeroesExceptOne", -1 ) );
		actionList.Add( new WaitForEvent( "OnHeroLoaded" ) );

		// Five parts are locked and the chest is unlocked, so the drag below can only change the
		// chest.
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.Head, true ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.LeftArm, true ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.RightArm, true ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.LeftLeg, true ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.RightLeg, true ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.Chest, false ) );

		// Double-click on the chest stays off during the drag and is turned back on after
		// OnPartChanged.
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "EnableDoubleClickOnPart", AbstractPart.BodyPartsType.Chest, false ) );

		// The drag hint runs from "GR_Body(Clone)" on the preview hero, whose ID was set to 2
		// above, to "HK_Body(Clone)" on the player's hero, with handle 1.
		actionList.Add( new ShowDragAction( "GR_Body(Clone)",  Manager<MashLabManager>.Instance.GetPreviewHeroGameObject, "HK_Body(Clone)", Manager<MashLabManager>.Instance.GetPlayerHeroGameObject, 1 ) );
		actionList.Add( new WaitForEvent( "OnPartChanged" ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );

		// Only the five locked parts are unlocked again; the chest was never locked.
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.Head, false ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.LeftArm, false ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.RightArm, false ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.LeftLeg, false ) );
		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "LockHeroPart", AbstractPart.BodyPartsType.RightLeg, false ) );

		actionList.Add( new CallFunction( Manager<MashLabManager>.Instance.GetInstance, "EnableDoubleClickOnPart", AbstractPart.BodyPartsType.Chest, true ) );
		actionList.Add( new EnableButton( typeof(MashLabScreen),
			new string[]
			{
				"ContainerRight/Buttons/BTNNext"
			}, true ) );

		// The hand on BTNNext is removed only after StoryScreenInitDone fires.
		actionList.Add( new AddVisualOnUI( typeof(MashLabScreen), "ContainerRight/Buttons/BTNNext", Manager<TutorialManager>.Instance.handTap, 1 ) );
		actionList.Add( new WaitForEvent( "StoryScreenInitDone" ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
		actionList.Add( new DisableButton( typeof(StorySelectorScreen), new string[]{"BTNBack", "BTNShop"}, true ) );
		// Story 3 gets the hand and is also the one story left enabled.
		actionList.Add( new CallFunction( UIManager.GetInstance<StorySelectorScreen>, "AddHandOnStory", 3, 1 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<StorySelectorScreen>, "DisableAllStoriesExceptOne", 3 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<StorySelectorScreen>, "DisableCarrousel" ) );

		// The hand on story 3 stays until LevelScreenInitDone fires; node 2 then takes the same
		// treatment.
		actionList.Add( new WaitForEvent( "LevelScreenInitDone" ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
		actionList.Add( new DisableButton( typeof(LevelScreen), new string[]{"BtnBack", "BtnTheater"}, true ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<LevelScreen>, "DisableAllNodesExceptOne", 2 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<LevelScreen>, "AddHandOnNode", 2, 1 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<LevelScreen>, "DisableCarrousel" ) );

		// The hand on node 2 is removed once ItemLoadoutPrompt opens, and buttons are disabled
		// only after its own init event.
		actionList.Add( new WaitForScreenToOpen( typeof(ItemLoadoutPrompt) ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
		actionList.Add( new WaitForEvent( "ItemLoadoutPromptInitDone" ) );
		actionList.Add( new DisableButton( typeof(ItemLoadoutPrompt), new string[]{"PanelLeft/BtnBack", "PanelRight/BtnNext"}, true ) );
		// Pizza3 is scrolled to, the carousel and baskets are locked, and Pizza3 is marked and
		// left as the only selectable item.
		actionList.Add( new CallFunction( UIManager.GetInstance<ItemLoadoutPrompt>, "ScrollToItem", SubItemType.Pizza3 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<ItemLoadoutPrompt>, "LockCarrousel" ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<ItemLoadoutPrompt>, "DisableBaskets" ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<ItemLoadoutPrompt>, "AddHandOnItem", SubItemType.Pizza3, 1 ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<ItemLoadoutPrompt>, "DisableAllItemsExceptOne", SubItemType.Pizza3 ) );
		actionList.Add( new WaitForEvent( "OnEquipItem" ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
		actionList.Add( new EnableButton( typeof(ItemLoadoutPrompt), new string[]{"PanelRight/BtnNext"}, true ) );
		// After OnEquipItem, SubItemType.Count replaces Pizza3 as the argument.
		actionList.Add( new CallFunction( UIManager.GetInstance<ItemLoadoutPrompt>, "DisableAllItemsExceptOne", SubItemType.Count ) );
		actionList.Add( new AddVisualOnUI( typeof(ItemLoadoutPrompt), "PanelRight/BtnNext", Manager<TutorialManager>.Instance.handTap, 1 ) );
		// The last hand, on PanelRight/BtnNext, stays until CombatHUDScreen opens.
		actionList.Add( new WaitForScreenToOpen( typeof(CombatHUDScreen) ) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
	}
}
