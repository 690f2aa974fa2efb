public class ProcessingPrompt : UI.View
{
	#region MonoBehaviour
	
	// Use this for initialization
	void Start () {
	}
	
	void OnDestroy()
	{
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame, so the view closes itself as soon as the store request finishes.
		if(!StoreManager.IsProcessingRequest)
			UI.UIManager.ForceClose(this);
	}
	
	#endregion
}
