/*
 * Sets up the static level data for a chosen map, then loads the "Field" scene; separately, it
 * tints the campaign buttons by saved progress. A button calls start, or other code calls startS
 * directly. Both write the map name, clear and refill the road list, and set the mode and base
 * health. For maps "1" to "6" they also set map size, spawn, end and wave count, and only then
 * load the scene. The static fields carry the values across, since a scene load does not reset
 * them. OnEnable only reads PlayerPrefs to colour sibling buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour//переход между сценами и передача в другую карты и режима игры
{
    /// <summary>
    /// Set to false for map "0" or an empty name and to true for maps "1" to "6"; any other name
    /// leaves the previous value in place.
    /// </summary>
    public static bool isCompany = false;
    /// <summary>
    /// Route for the current map, rebuilt on every startS call. Every entry after the first moves
    /// one cell along a single axis through its x and y; the first entry's x and y are always zero.
    /// For all six maps, adding these steps to spawn lands exactly on end.
    /// </summary>
    public static List<Vector3> road = new List<Vector3>();
    /// <summary>
    /// Set only for maps "1" to "6"; for map "0", an empty name or an unknown name it keeps
    /// whatever an earlier call set, or zero if none did.
    /// </summary>
    public static Vector2 mapSize;
    public static Vector2 spawn;
    /// <summary>
    /// Summing the road steps from spawn reaches this cell. For map 1: twelve +1 x steps and y
    /// steps of +1, -1, -1, +1 take (0,3) to (12,3).
    /// </summary>
    public static Vector2 end;
    /// <summary>
    /// 1500 for map "0" or an empty name, between 300 and 1000 for maps "1" to "6".
    /// </summary>
    public static int baseHP;
    /// <summary>
    /// Set only for maps "1" to "6", from 15 up to 100; otherwise the earlier value stays.
    /// </summary>
    public static int waveCount;
    /// <summary>
    /// Holds the name given to the last start or startS call, so it is still readable after the
    /// scene change.
    /// </summary>
    public static string map;

    /// <summary>
    /// Runs each time the object is enabled, so the tints are recomputed from PlayerPrefs every
    /// time, not just once.
    /// </summary>
    private void OnEnable()
    {
        // Only a copy whose parent is named "Campain" does any tinting; anywhere else OnEnable
        // does nothing.
        if (transform.parent.name == "Campain")
        {
            // Checks siblings 1 to 5; sibling 0 is never recoloured.
            for (int i = 1; i < 6; ++i)
            {
                // Sibling i counts as unlocked when PlayerPrefs key i+1 ("2" to "6") holds 1; a
                // missing key reads as 0, so it counts as locked.
                if (PlayerPrefs.GetInt((i + 1) + string.Empty) == 1)
                {
                    transform.parent.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    // Half alpha marks the first locked sibling.
                    transform.parent.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0.5f);
                    // Stops at the first locked one, so later siblings keep whatever colour they
                    // had. For example, with "2" = 1 and "3" missing, sibling 1 is opaque, sibling
                    // 2 is half transparent and siblings 3 to 5 are left as they were.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Instance method so a UI event can call it with a string argument; it stores the name and
    /// forwards to startS.
    /// </summary>
    public void start(string mapName)
    {
        map = mapName;
        startS(map);
    }

    /// <summary>
    /// Static so it can run without a StartGame instance. Every field for the map is written before
    /// the scene load at the end, so the new scene starts with this map's values.
    /// </summary>
    public static void startS(string mapName)
    {
        map = mapName;
        // Clearing first stops the previous map's steps from piling up. For map "0", an empty name
        // or an unknown name, road stays empty.
        road.Clear();
        // Map "0" or an empty name sets only the mode and base health; mapSize, spawn, end and
        // waveCount keep their earlier values.
        if (map == "0" || map == string.Empty)
        {
            isCompany = false;
            baseHP = 1500;
        }
        else if (map == "1")
        {
            isCompany = true;//true режим регулярного хода, false режим лабиринта
            mapSize = new Vector2(12, 6);//ширина и высота
            spawn = new Vector2(0, 3);//начало маршрута
            end = new Vector2(12, 3);//конец клетки маршрута, вход в базу
            baseHP = 300;//здоровье базы
            waveCount = 15;//количество волн
            #region map1
            road.Add(new Vector3(0, 0, 1));//начальное значение не имеет смысла
            // Example for map 1: starting at spawn (0,3), the steps run right, right, then one row down.
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            #endregion
        }
        else if (map == "2")
        {
            // Map 2 route from spawn (1,0): five +1 y steps, four +1 x, three -1 y, four +1 x and
            // five +1 y, ending at (9,7).
            isCompany = true;
            mapSize = new Vector2(11, 7);
            spawn = new Vector2(1, 0);
            end = new Vector2(9, 7);
            baseHP = 500;
            waveCount = 25;
            #region map2
            road.Add(new Vector3(0, 0, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            #endregion
        }
        else if (map == "3")
        {
            // Maps 3 and 4 share the 14 by 11 size and 35 waves but differ in spawn, end and
            // route.
            isCompany = true;
            mapSize = new Vector2(14, 11);
            spawn = new Vector2(9, 1);
            end = new Vector2(4, 9);
            baseHP = 500;
            waveCount = 35;
            #region map3
            // From (9,1): five -1 x steps, five +1 y, four +1 x, two -1 y, four +1 x, five +1 y
            // and eight -1 x, ending at (4,9).
            road.Add(new Vector3(0, 0, 1));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 6));
            #endregion
        }
        else if (map == "4")
        {
            isCompany = true;
            mapSize = new Vector2(14, 11);
            spawn = new Vector2(5, 5);
            end = new Vector2(12, 0);
            baseHP = 600;
            waveCount = 35;
            #region map4
            // From (5,5): two +1 x steps, three -1 y, five -1 x, seven +1 y, ten +1 x and nine -1
            // y, ending at (12,0).
            road.Add(new Vector3(0, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 2));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            #endregion
        }
        else if (map == "5")
        {
            isCompany = true;
            mapSize = new Vector2(13, 18);
            spawn = new Vector2(2, 13);
            end = new Vector2(10, 5);
            baseHP = 600;
            waveCount = 60;
            #region map5
            // From (2,13): ten -1 y, four +1 x, four +1 y, two -1 x, two +1 y, four +1 x, two +1
            // y, two -1 x, four +1 y, four +1 x and ten -1 y, ending at (10,5).
            road.Add(new Vector3(0, 0, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 3));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            road.Add(new Vector3(0, -1, 4));
            #endregion
        }
        else if (map == "6")
        {
            isCompany = true;
            mapSize = new Vector2(22, 14);
            spawn = new Vector2(8, 4);
            end = new Vector2(13, 10);
            baseHP = 1000;
            waveCount = 100;
            #region map6
            // The longest route: from (8,4), 55 steps, mostly single x and y moves in alternating
            // zigzags, end at (13,10).
            road.Add(new Vector3(0, 0, 6));
            road.Add(new Vector3(-1, 0, 5));
            road.Add(new Vector3(0, -1, 2));
            road.Add(new Vector3(-1, 0, 1));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 3));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 6));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 7));
            road.Add(new Vector3(0, -1, 0));
            road.Add(new Vector3(1, 0, 1));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 5));
            road.Add(new Vector3(1, 0, 2));
            road.Add(new Vector3(0, 1, 4));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 0));
            road.Add(new Vector3(0, 1, 7));
            road.Add(new Vector3(-1, 0, 6));
            road.Add(new Vector3(-1, 0, 5));
            road.Add(new Vector3(0, -1, 2));
            road.Add(new Vector3(-1, 0, 1));
            #endregion
        }
        // Called last, after every field above is set; the static values survive the scene change
        // and are what the new scene sees.
        SceneManager.LoadScene("Field");//переход сцены
    }
}
