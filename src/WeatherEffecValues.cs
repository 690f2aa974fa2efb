/*
 * Four MonoBehaviours, one per stage type, each pick a weather prefab in Awake from the weather of
 * LevelManager's selected level and instantiate it. Their code is the same except that the city
 * version logs its random pick. Each reads the level as it wakes, so the level must already be
 * selected when the stage scene loads.
 */
using UnityEngine;
using System;

/// <summary>
/// City level weather settings
/// </summary>
public class CityWeather : MonoBehaviour {

    /// <summary>
    /// One prefab reference per weather; the random case only ever uses the day and night
    /// references.
    /// </summary>
    public GameObjectRef dayNormalPrefab;
    public GameObjectRef nightNormalPrefab;
    public GameObjectRef winterPrefab;

    void Awake()
    {
        GameObject weather = null;

        switch (Manager<LevelManager>.Instance.selectedLevel.weather)
        {
            case ELevelWeather.RANDOM:
                // Reseeds Unity's shared random state from the clock; the long tick count is cut
                // down to an int.
                UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
                // The int overload excludes the maximum, so weatherID is 1, 2 or 3, and winter is
                // never picked at random.
                int weatherID = UnityEngine.Random.Range(1, 4);
                Debug.Log("Random city weather id:  " + weatherID);

                // ID 2 takes the day prefab and 3 the night prefab; ID 1 falls to the else branch,
                // which converts dayNormalPrefab itself to a GameObject instead of reading
                // .Object.
                if (weatherID == 2)
                    weather = dayNormalPrefab.Object;
                else if (weatherID == 3)
                    weather = nightNormalPrefab.Object;
                else
                    weather = (GameObject)dayNormalPrefab;
    
                break;
            case ELevelWeather.NORMAL_DAY:
                weather = dayNormalPrefab.Object;
                break;
            case ELevelWeather.NORMAL_NIGHT:
                weather = nightNormalPrefab.Object;
                break;
            case ELevelWeather.WINTER:
                weather = winterPrefab.Object;
                break;
            default:
                break;
        }

        // The chosen prefab is instantiated at scene root and the instance is not stored.
        Instantiate(weather);
    }

}

/// <summary>
/// Forest andventure weather settings
/// </summary>
public class ForestWeather : MonoBehaviour
{

    /// <summary>
    /// Same three weather references as CityWeather.
    /// </summary>
    public GameObjectRef dayNormalPrefab;
    public GameObjectRef nightNormalPrefab;
    public GameObjectRef winterPrefab;

    void Awake()
    {
        GameObject weather = null;

        switch (Manager<LevelManager>.Instance.selectedLevel.weather)
        {
            case ELevelWeather.RANDOM:
                // Same clock reseeding as CityWeather, without the log line.
                UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
                int weatherID = UnityEngine.Random.Range(1, 4);

                // Same mapping: 2 is day, 3 is night, and 1 uses the converted day reference.
                if (weatherID == 2)
                    weather = dayNormalPrefab.Object;
                else if (weatherID == 3)
                    weather = nightNormalPrefab.Object;
                else
                    weather = (GameObject)dayNormalPrefab;

                break;
            case ELevelWeather.NORMAL_DAY:
                weather = dayNormalPrefab.Object;
                break;
            case ELevelWeather.NORMAL_NIGHT:
                weather = nightNormalPrefab.Object;
                break;
            case ELevelWeather.WINTER:
                weather = winterPrefab.Object;
                break;
            default:
                break;
        }

        Instantiate(weather);
    }
}

/// <summary>
/// Mountain stage weather setups
/// </summary>
public class MountainWeather : MonoBehaviour
{

    /// <summary>
    /// Same three weather references as CityWeather.
    /// </summary>
    public GameObjectRef dayNormalPrefab;
    public GameObjectRef nightNormalPrefab;
    public GameObjectRef winterPrefab;

    void Awake()
    {
        GameObject weather = null;

        switch (Manager<LevelManager>.Instance.selectedLevel.weather)
        {
            case ELevelWeather.RANDOM:
                // Reseeds the shared random state from the clock, as the other stages do.
                UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
                int weatherID = UnityEngine.Random.Range(1, 4);

                // Same mapping: 2 is day, 3 is night, and 1 uses the converted day reference.
                if (weatherID == 2)
                    weather = dayNormalPrefab.Object;
                else if (weatherID == 3)
                    weather = nightNormalPrefab.Object;
                else
                    weather = (GameObject)dayNormalPrefab;

                break;
            case ELevelWeather.NORMAL_DAY:
                weather = dayNormalPrefab.Object;
                break;
            case ELevelWeather.NORMAL_NIGHT:
                weather = nightNormalPrefab.Object;
                break;
            case ELevelWeather.WINTER:
                weather = winterPrefab.Object;
                break;
            default:
                break;
        }

        Instantiate(weather);
    }
}

/// <summary>
/// Space of orbit stage weather settings
/// </summary>
public class SpaceStationWeather : MonoBehaviour
{

    /// <summary>
    /// Same three weather references as CityWeather.
    /// </summary>
    public GameObjectRef dayNormalPrefab;
    public GameObjectRef nightNormalPrefab;
    public GameObjectRef winterPrefab;

    void Awake()
    {
        GameObject weather = null;

        switch (Manager<LevelManager>.Instance.selectedLevel.weather)
        {
            case ELevelWeather.RANDOM:
                // Reseeds the shared random state from the clock, as the other stages do.
                UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
                int weatherID = UnityEngine.Random.Range(1, 4);

                // Same mapping: 2 is day, 3 is night, and 1 uses the converted day reference.
                if (weatherID == 2)
                    weather = dayNormalPrefab.Object;
                else if (weatherID == 3)
                    weather = nightNormalPrefab.Object;
                else
                    weather = (GameObject)dayNormalPrefab;

                break;
            case ELevelWeather.NORMAL_DAY:
                weather = dayNormalPrefab.Object;
                break;
            case ELevelWeather.NORMAL_NIGHT:
                weather = nightNormalPrefab.Object;
                break;
            case ELevelWeather.WINTER:
                weather = winterPrefab.Object;
                break;
            default:
                break;
        }

        // The chosen prefab is instantiated at scene root, as in the other stages.
        Instantiate(weather);
    }

}
