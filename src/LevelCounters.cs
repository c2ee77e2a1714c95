/*
 * Holds scene-wide static counters for enemies, structures, turrets, mines, bosses, friendlies and
 * three phase ship counts, and zeroes each of them in Awake when the object loads.
 */
using UnityEngine;

public class LevelCounters : MonoBehaviour {

    public static int FlyingEnemyCounter;
    public static int EnemyStructureCounter;
    public static int EnemyTurretCounter;
    public static int EnemyMineCounter;
    public static int FlyingBossCounter;
    public static int EpisodeFivePhaseOneShipCounter;
    public static int EpisodeFivePhaseTwoShipCounter;
    public static int EpisodeFivePhaseThreeShipCounter;
    public static int FlyingFriendlyCounter;

    /// <summary>
    /// Static fields survive scene loads, so this reset keeps counts from a previous scene from
    /// carrying over.
    /// </summary>
    void Awake()
    {
        FlyingEnemyCounter = 0;
        EnemyStructureCounter = 0;
        EnemyTurretCounter = 0;
        FlyingBossCounter = 0;
        EnemyMineCounter = 0;
        EpisodeFivePhaseOneShipCounter = 0;
        EpisodeFivePhaseTwoShipCounter = 0;
        EpisodeFivePhaseThreeShipCounter = 0;
        FlyingFriendlyCounter = 0;
    }


}
