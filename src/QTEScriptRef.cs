/*
 * Exposes a QTE component reference on an object for other scripts.
 */
using UnityEngine;

public class QTEScriptRef : MonoBehaviour {
	public QTE  qteScriptRef;
}
