using UI;
using UnityEngine;

/// <summary>
/// Tutorial arrow that spans a drag between two screen points (pixels): centred between them,
/// turned along the drag and stretched to its length on the canvas.
/// </summary>
public class DragArrow : MonoBehaviour
{
	public void Init(Vector3 from, Vector3 to)
	{
		Vector2 canvasSize = UIManager.Canvas.GetComponent<RectTransform>().sizeDelta;
		Vector2 start = new Vector2(from.x / Screen.width * canvasSize.x, from.y / Screen.height * canvasSize.y);
		Vector2 end = new Vector2(to.x / Screen.width * canvasSize.x, to.y / Screen.height * canvasSize.y);
		Vector2 drag = end - start;

		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition = (start + end) * 0.5f;
		rectTransform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(drag.y, drag.x) * Mathf.Rad2Deg);
		rectTransform.sizeDelta = new Vector2(drag.magnitude, rectTransform.sizeDelta.y);
	}
}
