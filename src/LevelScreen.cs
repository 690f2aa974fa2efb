/*
 * Builds the map screen for one story. Init records the static instance, takes the story from
 * LevelManager (story 1 if none is set), clears the old map, finds the first uncleared level, and
 * then fills the banner, backgrounds, nodes, scroll and vignette in that order. The later steps
 * index levelNodes with activeNodeIndex, so they must run after FindActiveNode and
 * InitializeNodes. Nodes form one chain (intro, levels with cinematics between them, outro), and
 * SpawnNode joins each new node to the one before it with a stretched link image. The class also
 * handles banner taps, tutorial hooks that lock or unlock node buttons, and analytics page names.
 */
using Inspector;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class LevelScreen : View
{
	public enum NodeType
	{
		Cinematic,
		Level
	}

	/// <summary>
	/// Node positions are fractions of the map and are scaled by these sizes, e.g. (0.5, 0.25) maps
	/// to (1152, -128).
	/// </summary>
	private const float MAP_HEIGHT = 512f;

	private const float MAP_WIDTH = 2304f;

	/// <summary>
	/// Scrolling leaves the target node this far from the left edge of the view.
	/// </summary>
	private const float NODE_SCROLL_OFFSET = 150f;

	private static LevelScreen instance;

	public RawImage adBanner;

	public RawImage promoBanner;

	[SerializeField]
	private GameObject linkPrefab;

	[SerializeField]
	private GameObject nodeCinematicPrefab;

	[SerializeField]
	private GameObject nodeLevelPrefab;

	[SerializeField]
	private PlayerVignette vignette;

	[SerializeField]
	private RectTransform mapTransform;

	[SerializeField]
	private RectTransform linkContainer;

	[SerializeField]
	private RectTransform nodeContainer;

	[SerializeField]
	private RectTransform vignetteTransform;

	[SerializeField]
	private RawImage mapLeft;

	[SerializeField]
	private RawImage mapMiddle;

	[SerializeField]
	private RawImage mapRight;

	[SerializeField]
	private Carrousel carrousel;

	[SerializeField]
	private StoryBanner storyBanner;

	private Node previousNode;

	private HeroStory story;

	private string bannerURL;

	/// <summary>
	/// Index into story.levels, and so into levelNodes, of the first uncleared level; it is -1 when
	/// every level is cleared.
	/// </summary>
	private static int activeNodeIndex;

	private static Dictionary<string, int> kb;

	/// <summary>
	/// Holds every node in spawn order, cinematics included, so the indices used by AddHandOnNode
	/// and DisableAllNodesExceptOne count cinematics. levelNodes holds only the level nodes, one
	/// per entry of story.levels.
	/// </summary>
	private List<GameObject> nodes = new List<GameObject>();

	private List<GameObject> levelNodes = new List<GameObject>();

	public static LevelScreen Instance
	{
		get
		{
			return instance;
		}
	}

	private void Start()
	{
		Init();
	}

	private void OnDestroy()
	{
		instance = null;
	}

	[Inspector.Inspect]
	private void Init()
	{
		instance = this;
		SetBannersVisible();
		story = Manager<LevelManager>.Instance.story;
		if (story == null)
		{
			story = Manager<LevelManager>.Instance.GetStory(1);
		}
		// Old links and nodes are removed first, so a rebuild does not stack a second chain on the
		// first.
		ClearLinks();
		ClearNodes();
		FindActiveNode();
		InitializeBanner();
		InitializeMap();
		InitializeNodes();
		InitializeScroll();
		InitializeVignette();
		if (Manager<RateManager>.Instance.RemindToRate)
		{
			UIManager.ShowView<RateGamePrompt>(ViewLayers.Prompt);
		}
		// The tags come from the story of mCurrentStoryHeroId and the player's head, e.g. "a" and
		// "b" give the page "a_b_smash_map".
		string storyTag = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId).AnalyticsTag;
		string headTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = storyTag + "_" + headTag + "_smash_map";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		GameAction.DispatchEvent("LevelScreenInitDone");
	}

	public void AddHandOnNode(int nodeIndex, int visualId)
	{
		// An index outside the list matches nothing, so nothing is added.
		for (int i = 0; i < nodes.Count; i++)
		{
			if (i == nodeIndex)
			{
				UIManager.GetInstance<TutorialModal>().AddVisualOnUI(nodes[i].transform, Manager<TutorialManager>.Instance.handTap, visualId);
				break;
			}
		}
	}

	private void ClearLinks()
	{
		int childCount = linkContainer.childCount;
		while (childCount > 0)
		{
			// Destroy takes effect later in the frame, so DetachChildren empties the container at
			// once and the new children do not mix with the dying ones.
			UnityEngine.Object.Destroy(linkContainer.GetChild(--childCount).gameObject);
		}
		linkContainer.DetachChildren();
	}

	private void ClearNodes()
	{
		int childCount = nodeContainer.childCount;
		while (childCount > 0)
		{
			UnityEngine.Object.Destroy(nodeContainer.GetChild(--childCount).gameObject);
		}
		nodeContainer.DetachChildren();
		nodes.Clear();
		levelNodes.Clear();
		// Resetting this starts the next chain fresh, with no link back to a destroyed node.
		previousNode = null;
	}

	private Vector3 ConvertToMapPosition(Vector2 position)
	{
		return new Vector3(position.x * MAP_WIDTH, position.y * -MAP_HEIGHT, 1f);
	}

	public void DisableAllNodesExceptOne(int nodeIndex)
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			if (i != nodeIndex)
			{
				List<UButton> list = new List<UButton>();
				list.AddRange(nodes[i].GetComponents<UButton>());
				// Includes inactive children, so hidden buttons are switched off as well.
				list.AddRange(nodes[i].GetComponentsInChildren<UButton>(true));
				for (int j = 0; j < list.Count; j++)
				{
					list[j].interactable = false;
				}
			}
		}
	}

	public void EnableAllNodes()
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			List<UButton> list = new List<UButton>();
			list.AddRange(nodes[i].GetComponents<UButton>());
			list.AddRange(nodes[i].GetComponentsInChildren<UButton>(true));
			for (int j = 0; j < list.Count; j++)
			{
				list[j].interactable = true;
			}
		}
	}

	public void DisableCarrousel()
	{
		carrousel.enabled = false;
	}

	private void FindActiveNode()
	{
		int firstUncleared = -1;
		for (int i = 0; i < story.levels.Length; i++)
		{
			// The loop runs to the end, but only the first uncleared level is kept; an empty level
			// list leaves -1.
			if (!story.levels[i].IsCleared && firstUncleared == -1)
			{
				firstUncleared = i;
			}
		}
		activeNodeIndex = firstUncleared;
	}

	public void InitializeBanner()
	{
		storyBanner.background.texture = story.bannerBackground;
		storyBanner.heroIcon.texture = story.bannerIcon;
		storyBanner.title.text = story.storyName;
		storyBanner.ToggleBonus(Manager<CombatManager>.Instance.playerMashData.headId == story.BonusHeadId);
	}

	private void InitializeMap()
	{
		// The story must supply at least three backgrounds, one for each map panel.
		mapLeft.texture = story.backgrounds[0];
		mapMiddle.texture = story.backgrounds[1];
		mapRight.texture = story.backgrounds[2];
	}

	private void InitializeNodes()
	{
		// The intro is always unlocked.
		SpawnCinematicNode(story.intro.position, story.intro, true);
		for (int i = 0; i < story.levels.Length; i++)
		{
			// Each level's cinematic, the first level's too, is placed before the next level.
			if (i > 0 && story.levels[i - 1].cinematic.storyPrefab.Object != null)
			{
				// The cinematic sits midway between the two levels, e.g. (0.2, 0.4) and (0.4, 0.6)
				// give (0.3, 0.5). It unlocks with the level that follows it.
				Vector2 point = (story.levels[i - 1].position + story.levels[i].position) / 2f;
				SpawnCinematicNode(point, story.levels[i - 1].cinematic, story.levels[i].IsUnlocked);
			}
			// Level numbers shown on the map start at 1.
			SpawnLevelNode(story.levels[i].position, story.levels[i], i + 1, story.levels[i].IsUnlocked, activeNodeIndex == i);
		}
		// The outro unlocks with the last level, so this line needs at least one level.
		SpawnCinematicNode(story.outro.position, story.outro, story.levels[story.levels.Length - 1].IsUnlocked);
	}

	public void SetBannersVisible()
	{
		// Banners stay hidden during the main tutorial; otherwise a texture is fetched only for a
		// banner that is set visible.
		if (Manager<TutorialManager>.Instance.IsInMainTutorial())
		{
			adBanner.gameObject.SetActive(false);
			promoBanner.gameObject.SetActive(false);
			return;
		}
		if (Manager<LevelManager>.Instance.bannerAdsVisible)
		{
			adBanner.texture = Manager<TextureManager>.Instance.GetAdBanner();
		}
		if (Manager<LevelManager>.Instance.bannerPromoVisible)
		{
			promoBanner.texture = Manager<TextureManager>.Instance.GetPromoBanner();
		}
		adBanner.gameObject.SetActive(Manager<LevelManager>.Instance.bannerAdsVisible);
		promoBanner.gameObject.SetActive(Manager<LevelManager>.Instance.bannerPromoVisible);
	}

	public void DoBannerAction(int id)
	{
		string action = string.Empty;
		string url = string.Empty;
		switch (id)
		{
		// Id 1 is the ad banner and id 2 is the promo banner.
		case 1:
			action = Manager<LevelManager>.Instance.bannerAdsAction;
			url = Manager<LevelManager>.Instance.bannerAdsUrl;
			break;
		case 2:
			action = Manager<LevelManager>.Instance.bannerPromoAction;
			url = Manager<LevelManager>.Instance.bannerPromoUrl;
			break;
		}
		// An unknown action, and "appstore", do nothing. An id other than 1 or 2 leaves action empty
		// and so also does nothing.
		switch (action)
		{
		case "shop_featured":
			Manager<StoreManager>.Instance.DefaultTab = StoreProductType.ValuePack;
			UIManager.ShowView<ShopScreen>(ViewLayers.Main);
			break;
		case "shop_heroes":
			Manager<StoreManager>.Instance.DefaultTab = StoreProductType.Hero;
			UIManager.ShowView<ShopScreen>(ViewLayers.Main);
			break;
		case "offer":
			Manager<FuseManager>.Instance.PreloadZone(FuseManager.Zone.PromoOfferZone);
			Manager<FuseManager>.Instance.ShowZone(FuseManager.Zone.PromoOfferZone);
			break;
		case "web":
			// The url is kept in bannerURL until the age gate answers, because ShowLeavingScreen
			// reads it from there.
			bannerURL = url;
			AgeGatePrompt.onAgeGate += OnAgeGateBannerResult;
			UIManager.ShowView<AgeGatePrompt>(ViewLayers.Prompt, new AgeGateInfo(13));
			break;
		case "appstore":
			break;
		default:
			break;
		}
	}

	private void OnAgeGateBannerResult(object sender, AgeGatePrompt.Result result)
	{
		// The handler removes itself first, so one banner tap gets only one answer; any result but
		// SUCCESS stops here.
		AgeGatePrompt.onAgeGate -= OnAgeGateBannerResult;
		if (result != AgeGatePrompt.Result.SUCCESS)
		{
			return;
		}
		ShowLeavingScreen();
	}

	public void ShowLeavingScreen()
	{
		UIManager.ShowView<LeavingAppPrompt>(ViewLayers.Prompt, new LeavingAppPromptInfo(bannerURL));
	}

	private void InitializeScroll()
	{
		// The map scrolls to the level before the active one. When the first level is active, or
		// when all are cleared (-1), the scroll is left as it is.
		if (activeNodeIndex > 0)
		{
			ScrollToNode(levelNodes[activeNodeIndex - 1].GetComponent<Node>());
		}
	}

	[Inspector.Inspect]
	private void InitializeVignette()
	{
		if (activeNodeIndex == -1)
		{
			return;
		}
		// With spotlightNextNode set, the vignette starts on the previous level; OnSpotlightDone
		// hides it and OnVignetteHidden moves it to the active level. Nodes have already read the
		// flag in SpawnLevelNode, and it is cleared so the next build places the vignette
		// directly.
		if (story.spotlightNextNode && activeNodeIndex > 0)
		{
			MoveVignetteToNode(levelNodes[activeNodeIndex - 1].GetComponent<Node>());
		}
		else
		{
			MoveVignetteToNode(levelNodes[activeNodeIndex].GetComponent<Node>());
		}
		vignette.ForceShow();
		story.spotlightNextNode = false;
	}

	private void LinkNodes(Node start, Node end)
	{
		Vector2 startPosition = ConvertToMapPosition(start.position);
		Vector2 endPosition = ConvertToMapPosition(end.position);
		float length = Vector2.Distance(startPosition, endPosition);
		// Atan2 keeps the quadrant, so the link turns from its pivot at the start node toward the
		// end node on either side.
		float angle = (float)Math.Atan2(endPosition.y - startPosition.y, endPosition.x - startPosition.x);
		// Converts radians to degrees for localEulerAngles.
		angle *= 57.29578f;
		GameObject link = UnityEngine.Object.Instantiate(linkPrefab);
		RectTransform linkTransform = link.GetComponent<RectTransform>();
		linkTransform.SetParent(linkContainer, false);
		// The pivot sits at the left middle, so the link starts at the start node and its width
		// reaches the end node; e.g. from (0, 0) to (100, -100) the length is about 141.4 and the
		// angle -45°.
		linkTransform.pivot = new Vector2(0f, 0.5f);
		linkTransform.anchorMax = new Vector2(0f, 1f);
		linkTransform.anchorMin = new Vector2(0f, 1f);
		linkTransform.anchoredPosition = startPosition;
		linkTransform.localEulerAngles = new Vector3(0f, 0f, angle);
		linkTransform.localScale = new Vector3(1f, 1f, 1f);
		linkTransform.sizeDelta = new Vector2(length, linkTransform.sizeDelta.y);
	}

	private void OnLoadingView(IView screen, IViewInfo viewInfo)
	{
		if (screen is TheaterPrompt)
		{
			// The handler removes itself on the first TheaterPrompt it sees, so the flag is set
			// only for the prompt opened by TheaterPressed.
			UIManager.OnLoadingView -= OnLoadingView;
			(screen as TheaterPrompt).OpenSettingsOnClose = false;
		}
	}

	public void OnSpotlightDone()
	{
		vignette.Hide();
	}

	public void OnVignetteHidden()
	{
		MoveVignetteToNode(levelNodes[activeNodeIndex].GetComponent<Node>());
		vignette.Show();
	}

	private void MoveVignetteToNode(Node node)
	{
		vignetteTransform.anchoredPosition = ConvertToMapPosition(node.position);
		// The vignette is raised 30 units above the node's map position.
		vignetteTransform.anchoredPosition = new Vector2(vignetteTransform.anchoredPosition.x, vignetteTransform.anchoredPosition.y + 30f);
	}

	private void ScrollToNode(Node node)
	{
		float minScroll = 0f;
		// The scroll range runs from 0 to the map width minus the carrousel width. E.g. a node at
		// x 0.5 maps to 1152, less 150 gives 1002; with a 1000-wide view the maximum is 1304, so
		// the map is shifted to x -1002.
		float maxScroll = mapTransform.rect.width - carrousel.GetComponent<RectTransform>().rect.width;
		float scroll = Mathf.Clamp(ConvertToMapPosition(node.position).x - NODE_SCROLL_OFFSET, minScroll, maxScroll);
		mapTransform.anchoredPosition = new Vector2(0f - scroll, mapTransform.anchoredPosition.y);
	}

	private void SpawnCinematicNode(Vector2 point, Cinematic cinematic, bool isUnlocked)
	{
		GameObject nodeObject = null;
		nodeObject = UnityEngine.Object.Instantiate(nodeCinematicPrefab);
		// Each node is added to the lists before SpawnNode, so list order matches chain order.
		nodes.Add(nodeObject);
		CinematicNode node = nodeObject.GetComponent<CinematicNode>();
		node.cinematic = cinematic;
		node.position = point;
		node.type = NodeType.Cinematic;
		node.IsUnlocked = isUnlocked;
		SpawnNode(node);
	}

	private void SpawnLevelNode(Vector2 point, LevelDefinition level, int number, bool isUnlocked, bool isSpotlight)
	{
		GameObject nodeObject = null;
		nodeObject = UnityEngine.Object.Instantiate(nodeLevelPrefab);
		nodes.Add(nodeObject);
		levelNodes.Add(nodeObject);
		LevelNode node = nodeObject.GetComponent<LevelNode>();
		node.level = level;
		node.SetNumber(number);
		node.position = point;
		node.type = NodeType.Level;
		node.IsUnlocked = isUnlocked;
		node.ToggleSpotlightState(isSpotlight, story.spotlightNextNode);
		SpawnNode(node);
	}

	private void SpawnNode(Node node)
	{
		GameObject nodeObject = node.gameObject;
		if (nodeObject != null)
		{
			if (previousNode != null)
			{
				// Each new node is linked to the one spawned before it, and both sides of the pair
				// keep a reference to each other.
				LinkNodes(previousNode, node);
				previousNode.nextNode = node;
				node.previousNode = previousNode;
			}
			previousNode = node;
			RectTransform nodeTransform = nodeObject.GetComponent<RectTransform>();
			nodeTransform.SetParent(nodeContainer, false);
			// Nodes are anchored top-left like the links, which matches the negative y from
			// ConvertToMapPosition.
			nodeTransform.anchorMax = new Vector2(0f, 1f);
			nodeTransform.anchorMin = new Vector2(0f, 1f);
			nodeTransform.anchoredPosition = ConvertToMapPosition(node.position);
			nodeTransform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	public void TheaterPressed()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "theater_button", "theater");
		UIManager.ShowView<TheaterPrompt>(ViewLayers.Prompt);
		UIManager.OnLoadingView += OnLoadingView;
	}
}
