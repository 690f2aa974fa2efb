using UnityEngine;

/// <summary>
/// Amazon I AP event listener.
/// </summary>
public class AmazonIAPEventListener : MonoBehaviour
{

}
