/*
 * Shows the portrait, the nameplate and a localized description for the character whose id is in
 * the static heroID, which must be set before the view starts. In the description, [CHAPTER_NAME]
 * is replaced with the name of the story looked up by the character id, and [CHARACTER_NAME] with
 * the hero name.
 */
using Localization;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class StoryUnlockedPrompt : View
{
	[SerializeField]
	private RawImage heroImage;
	[SerializeField]
	private RawImage nameplate;
	[SerializeField]
	private TextID descriptionTextID;
	[SerializeField]
	private TextMeshProUGUI descriptionText;

	[HideInInspector]
	public static int heroID;

	private void Start()
	{
		InitializeHero();
	}

	private void OnDestroy() { }

	private void InitializeHero()
	{
		var character = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroID);
		var story = Manager<LevelManager>.Instance.GetStory(character.Id);
		heroImage.texture = character.characterTexture;
		nameplate.texture = character.nameplateTexture;
		var descTxt = (string)descriptionTextID;
		descTxt = descTxt.Replace("[CHAPTER_NAME]", story.storyName);
		descriptionText.text = descTxt.Replace("[CHARACTER_NAME]", character.HeroName);
	}		
}
