/*
 * Editor-creatable asset holding save-game progress as two integers: the current mission and the
 * last finished level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Game Manager", menuName = "Game Manager")]
public class GameManager : ScriptableObject
{
    [Space(20)]
    [Header("Save Game Info")]
    [Space(10)]
    public int CurrentOpenMission;
    public int LastFinishedLevel;
}
