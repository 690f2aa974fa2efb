/*
 * Base for the nodes on the level map, linked to their neighbours through previousNode and
 * nextNode. Start wires the node button to OnSelect, which does nothing here and is overridden by
 * subclasses. Setting IsUnlocked switches both the button's interactability and the node texture.
 */
using Inspector;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class Node : MonoBehaviour
{
    /// <summary>
    /// Written by the setter but has no getter.
    /// </summary>
    bool isUnlocked;

    [Inspect, SerializeField] protected Animator animator;

    [HideInInspector]
    public Node previousNode;
    [HideInInspector]
    public Node nextNode;
    [HideInInspector]
    public LevelScreen.NodeType type;

    [Inspect, SerializeField] protected RawImage nodeImage;
    [Inspect, SerializeField] protected TextureReference availableNodeTexture;
    [Inspect, SerializeField] protected TextureReference lockedNodeTexture;
    [Inspect, SerializeField] protected UButton nodeButton;

    [HideInInspector]
    public UnityEngine.Vector2 position;

    [HideInInspector]
    public bool IsUnlocked
    {
        set
        {
            isUnlocked = value;
            nodeButton.Interactable = isUnlocked;
            // A locked node shows lockedNodeTexture and cannot be clicked.
            nodeImage.texture = isUnlocked ? availableNodeTexture : lockedNodeTexture;
        }
    }

    protected virtual void Start()
    {
        nodeButton.onClick.AddListener(OnSelect);
    }
    
    protected virtual void OnSelect()
    {

    }
}
