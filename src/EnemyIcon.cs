/*
 * Component exposing an enemy's face RawImage and a dead-icon GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyIcon : MonoBehaviour 
{
    public RawImage enemyFace;
    public GameObject deadIcon;
}
