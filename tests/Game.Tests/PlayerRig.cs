/*
 * Builds a complete player side for a level in code, so level controllers can run without a scene
 * file. Build makes GameData, the Flowchart and the audio manager first, then the tagged HUD
 * objects, then the ship and its components, then the camera, and finally the shot pool. Named
 * fields are set directly. Whole families of fields are filled by reflection over public fields,
 * matched by type or by name. Every object starts in Go, which always adds a RectTransform; Ui and
 * Canvas add components on top of that. AddHullColliders is a second step that works on the Parts
 * that Build returned.
 */
using System;
using System.Collections.Generic;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's side of a level scene, as the level scenes hold it: GameData, the AudioManager, the
/// ship tagged Player (ShipMovement, PlayerHealth, InventoryController, PlayerWarpFuel,
/// PlayerWeaponController, PlayerMissileFiringController, CurrentTargetController, PlayerHackEffect,
/// each ship's hull, turrets, effects and cockpit), the main camera with ShipCamFollow, the cursor
/// object tagged CursorController (CursorController, EnergyIndicationController), the HUD texts and
/// bars and canvases the scripts find by tag, the level Flowchart (tag FlowChart), the shot and
/// missile pools (PooledObjects) and the asteroid-hit effect. Call inside EngineLoop.Build; fields
/// of the returned parts (e.g. Pool prefabs, Movement.MissionStartPos) may be set there, before Awake.
/// </summary>
public static class PlayerRig
{
    /// <summary>
    /// Keeps the components that Build made, so tests can reach them without a scene search. Each
    /// field is set once, inside Build.
    /// </summary>
    public class Parts
    {
        public GameData Data;
        public GameObject Ship;
        public ShipMovement Movement;
        public PlayerHealth Health;
        public InventoryController Inventory;
        public PlayerWarpFuel Fuel;
        public PlayerWeaponController Weapons;
        public PlayerMissileFiringController Missiles;
        public CurrentTargetController Targeting;
        public Camera Camera;
        public ShipCamFollow CamFollow;
        public CursorController Cursor;
        public EnergyIndicationController Energy;
        public RectTransform Hud, IndicatorCanvas, PickUpCanvas;
        public PooledObjectController Pool;
        public Flowchart Flowchart;
        /// <summary>
        /// Not stored: each read asks the input manager for player 0 again, so it follows any input
        /// reset between tests.
        /// </summary>
        public Rewired.Player Input => Rewired.ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// position places the ship and, offset by (0, 5, -20), the main camera; with the default it is
    /// the origin. Parts is filled in as objects are made and is returned only after the pool, the
    /// last step.
    /// </summary>
    public static Parts Build(Vector3 position = default)
    {
        var p = new Parts();
        p.Data = new GameObject("GameData").AddComponent<GameData>();
        // The tag is spelled FlowChart, with a capital C, unlike the object's name.
        p.Flowchart = Go("Flowchart", null, "FlowChart").AddComponent<Flowchart>();
        BuildAudioManager();

        // HUD: every text, bar and canvas the player's scripts look up by tag.
        p.Hud = Canvas("HUD", null);
        p.Hud.gameObject.AddComponent<ExplosionScreenFlash>();
        // Each tag gives one HUD child, named after the tag, holding a TextMeshProUGUI; Ui also
        // turns off its raycast target.
        foreach (string tag in new[] { "OverHeatText", "CurrentWeaponText", "LockIndicator", "RangeIndicator", "ModuleName",
            "NoMissilesText", "CurrentMissileText", "CurrentMissileCountText", "NoFuelText", "AddToInventoryText", "OutOfBoundsText" })
            Ui<TextMeshProUGUI>(p.Hud, tag);
        foreach (string tag in new[] { "ShieldImg", "HullImg", "BoostFuelBarImg", "WeaponHeatBarImg", "ExplosionFlash" })
            Ui<Image>(p.Hud, tag);
        // MissileReloadImg holds an Animator, not an Image, even though its tag names an image.
        Ui<Animator>(p.Hud, "MissileReloadImg");
        Go("PlayerHealthCanvas", p.Hud, "PlayerHealthCanvas");
        p.IndicatorCanvas = Canvas("OnScreenIndicatorCanvas", "OnScreenIndicatorCanvas");
        p.PickUpCanvas = Canvas("PickUpCanvas", "PickUpCanvas");
        // Both audio sources sit at the root of the scene, with no parent, and are found only by
        // their tags.
        Ui<AudioSource>(null, "2DAudioSource");
        Ui<AudioSource>(null, "PlayerAudioSource");
        var asteroidHit = Go("AsteroidHit", null, "AsteroidHit");
        asteroidHit.AddComponent<ParticleSystem>();
        asteroidHit.AddComponent<AudioSource>();

        // The cursor object carries two controllers: CursorController and
        // EnergyIndicationController.
        var cursorGo = Go("Cursor", null, "CursorController");
        p.Cursor = cursorGo.AddComponent<CursorController>();
        // Go returns a GameObject, so the RectTransform it always adds is fetched back here.
        p.Cursor.MouseCursorSprite = Go("CursorSprite", p.Hud).GetComponent<RectTransform>();
        p.Energy = cursorGo.AddComponent<EnergyIndicationController>();
        // With no tag, Ui names this bar after its type ("Image"), so it can be told apart only
        // through this field.
        p.Energy.CockPitWeaponStatusBar = Ui<Image>(p.Hud, null);
        p.Energy.EnergyRefillTimer = 0.25f;

        // The ship.
        p.Ship = new GameObject("PlayerShip") { tag = "Player" };
        p.Ship.transform.position = position;
        var rb = p.Ship.AddComponent<Rigidbody>();
        rb.useGravity = false;
        p.Ship.AddComponent<SphereCollider>().radius = 3f;
        Transform ship = p.Ship.transform;
        var cockpit = Go("CockPit", ship);
        var hulls = new List<GameObject>();
        // Eight hulls, Hull0 to Hull7, are made inactive; ShipMovement gets the same list object
        // that AddHullColliders later walks.
        for (int i = 0; i < 8; i++)
        {
            var hull = Go("Hull" + i, ship);
            hull.AddComponent<MeshRenderer>();
            hull.SetActive(false);
            hulls.Add(hull);
        }

        p.Movement = p.Ship.AddComponent<ShipMovement>();
        p.Movement.PlayerShips = hulls;
        p.Movement.ShipCockPit = cockpit;
        // Each audio field gets its own AudioSource component on the ship, so the ship ends up
        // with four of them.
        p.Movement.PlayerAudioSource = p.Ship.AddComponent<AudioSource>();
        p.Movement.WarpTube = Go("WarpTube", ship);
        p.Movement.WarpTube.AddComponent<Animator>();
        p.Movement.BoostShockWave = Go("BoostShockWave", ship).AddComponent<ParticleSystem>();
        p.Movement.SpeedBoostParticleEffect = Go("SpeedBoost", ship).AddComponent<ParticleSystem>();
        p.Movement.CameraBoosterEffectAnim = Go("CameraBoosterEffect", ship);
        // Clip makes a silent half-second clip: 22050 samples at 44100 Hz.
        p.Movement.FlyingSound = Clip("Flying");
        p.Movement.InWarpSound = Clip("Warp");

        p.Health = p.Ship.AddComponent<PlayerHealth>();
        p.Health.ShipCockPit = cockpit;
        p.Health.PlayerShieldHealthSlider = Ui<Slider>(p.Hud, null);
        p.Health.CockPitPlayerShieldHealthSlider = Ui<Slider>(p.Hud, null);
        p.Health.PlayerHullHealthSlider = Ui<Slider>(p.Hud, null);
        p.Health.CockPitPlayerHullHealthSlider = Ui<Slider>(p.Hud, null);
        p.Health.CollisionAudioSource = p.Ship.AddComponent<AudioSource>();
        p.Health.PlayerGetHit = new[] { Clip("ShieldHit"), Clip("HullHit") };
        p.Health.PlayerCollideWithObject = new[] { Clip("Bump"), Clip("Crash") };
        p.Health.ShipExplosions = new[] { Go("ShipExplosion", ship) };
        p.Health.ShieldRegenStart = 3f;
        var recharge = Go("ShieldRecharge", ship).AddComponent<Animator>();
        var sparks = new List<ParticleSystem> { Go("Sparks", ship).AddComponent<ParticleSystem>() };
        var fire = new List<ParticleSystem>();
        for (int i = 0; i < 3; i++) fire.Add(Go("Fire" + i, ship).AddComponent<ParticleSystem>());
        // Every ship type shares one recharge animator, one spark and three fire emitters.
        foreach (var f in typeof(PlayerHealth).GetFields())
        {
            if (f.FieldType == typeof(Animator)) f.SetValue(p.Health, recharge);
            else if (f.Name.EndsWith("HullDamageSparks")) f.SetValue(p.Health, sparks);
            else if (f.Name.EndsWith("HullDamageFire")) f.SetValue(p.Health, fire);
        }

        p.Inventory = p.Ship.AddComponent<InventoryController>();
        p.Inventory.InventoryCounterArea = Go("InventoryCounter", p.Hud).GetComponent<RectTransform>();
        // Each public Text field gets its own new Text under the HUD. The credits text is a
        // TextMeshProUGUI, so it is set apart on the next line.
        foreach (var f in typeof(InventoryController).GetFields())
            if (f.FieldType == typeof(Text)) f.SetValue(p.Inventory, Ui<Text>(p.Hud, null));
        p.Inventory.PlayerCreditsText = Ui<TextMeshProUGUI>(p.Hud, null);
        p.Inventory.MaxTimeToNotifyPlayer = 2f;

        p.Fuel = p.Ship.AddComponent<PlayerWarpFuel>();
        p.Fuel.PlayerWarpFuelBar = Ui<Slider>(p.Hud, null);
        p.Fuel.CockPitFuelBar = Ui<Slider>(p.Hud, null);
        p.Fuel.FuelSliderBar = Ui<Image>(p.Hud, null);
        p.Fuel.CockPitFuelSliderBar = Ui<Image>(p.Hud, null);
        p.Fuel.CockPitNoFuelText = Ui<Text>(p.Hud, null);
        p.Fuel.FuelBoostButtonKey = Ui<Text>(p.Hud, null);
        p.Fuel.CockPitFuelBoostButtonKey = Ui<Text>(p.Hud, null);

        p.Weapons = p.Ship.AddComponent<PlayerWeaponController>();
        // One turret of each kind on the ship and one in the cockpit; energy turrets draw the
        // beam (LineRenderer) and hold their muzzle effect as child 0.
        var turrets = new Dictionary<string, Transform>();
        // Four kinds times two places make eight turrets, keyed as place plus kind, such as
        // "ShipLeftEnergy" or "CockPitRightProjectile". Left turrets sit at x = -2 and right ones
        // at x = 2, both 4 units forward. Muzzle is added right after the LineRenderer is made, so
        // it is child 0.
        foreach (string kind in new[] { "LeftEnergy", "RightEnergy", "LeftProjectile", "RightProjectile" })
            foreach (string where in new[] { "Ship", "CockPit" })
            {
                var t = Go(where + kind, where == "Ship" ? ship : cockpit.transform).transform;
                t.localPosition = new Vector3(kind.StartsWith("Left") ? -2f : 2f, 0f, 4f);
                if (kind.EndsWith("Energy")) { t.gameObject.AddComponent<LineRenderer>().positionCount = 2; Go("Muzzle", t); }
                turrets[where + kind] = t;
            }
        // Each public List<Transform> field is checked against the four kinds. A name starting
        // with CockPit takes the cockpit turret, and any other name takes the ship's. For example,
        // a name that starts with CockPit and contains RightProjectile gets
        // [turrets["CockPitRightProjectile"]]. Names that contain no kind are left as they are.
        foreach (var f in typeof(PlayerWeaponController).GetFields())
            if (f.FieldType == typeof(List<Transform>))
                foreach (string kind in new[] { "LeftEnergy", "RightEnergy", "LeftProjectile", "RightProjectile" })
                    if (f.Name.Contains(kind)) f.SetValue(p.Weapons, new List<Transform> { turrets[(f.Name.StartsWith("CockPit") ? "CockPit" : "Ship") + kind] });
        p.Weapons.IonLaserHitEffect = Go("IonLaserHit", ship);
        p.Weapons.WeaponAudioSource = p.Ship.AddComponent<AudioSource>();
        p.Weapons.IonBeamAS = p.Ship.AddComponent<AudioSource>();
        // Each AudioClip[] field gets a one-clip array, and the clip is named after the field.
        foreach (var f in typeof(PlayerWeaponController).GetFields())
            if (f.FieldType == typeof(AudioClip[])) f.SetValue(p.Weapons, new[] { Clip(f.Name) });
        p.Weapons.WeaponSwitchClip = Clip("Switch");
        p.Weapons.CockPitCurrentWeaponNameText = Ui<TextMeshProUGUI>(p.Hud, null);
        p.Weapons.CockPitOverHeatTextArea = Ui<Text>(p.Hud, null);
        p.Weapons.CoolantCellCountText = Ui<Text>(p.Hud, null);
        p.Weapons.CockPitCoolantCellCountText = Ui<Text>(p.Hud, null);

        p.Missiles = p.Ship.AddComponent<PlayerMissileFiringController>();
        // Two missile points, 2 units to each side, 1 down and 4 forward. Index 0 is the left
        // point and index 1 the right.
        p.Missiles.MissileFiringLocations = new[] { Go("MissileLeft", ship).transform, Go("MissileRight", ship).transform };
        p.Missiles.MissileFiringLocations[0].localPosition = new Vector3(-2f, -1f, 4f);
        p.Missiles.MissileFiringLocations[1].localPosition = new Vector3(2f, -1f, 4f);
        p.Missiles.CockPitMissileCountArea = Ui<TextMeshProUGUI>(p.Hud, null);
        p.Missiles.CockpitMissileNameArea = Ui<TextMeshProUGUI>(p.Hud, null);
        p.Missiles.MissileSpeed = 5000f;
        p.Missiles.NoMissilesSFX = Clip("NoMissiles");
        p.Missiles.MissilesReloadedSFX = Clip("Reloaded");

        p.Targeting = p.Ship.AddComponent<CurrentTargetController>();
        // The hack beam hangs under the ship with the PlayerHackPE tag. The hit effect is tagged
        // at the scene root.
        Go("HackBeam", ship, "PlayerHackPE").AddComponent<LineRenderer>();
        Go("HackHitEffect", null, "HackHitEffect");
        p.Ship.AddComponent<PlayerHackEffect>();

        // The main camera, behind the ship, and the cockpit camera.
        p.Camera = Go("Main Camera", null, "MainCamera").AddComponent<Camera>();
        p.Camera.farClipPlane = 5000f;
        p.Camera.transform.position = position + new Vector3(0f, 5f, -20f);
        p.Camera.gameObject.AddComponent<AudioSource>();
        Go("EnemyAudio", p.Camera.transform).AddComponent<AudioSource>();
        p.CamFollow = p.Camera.gameObject.AddComponent<ShipCamFollow>();
        p.CamFollow.Player = ship;
        p.CamFollow.ShipCockPit = cockpit;
        p.CamFollow.FollowDistance = -20f;
        p.CamFollow.CockPitFollowDistance = 1f;
        p.CamFollow.CockPitFollowHeight = 1f;
        p.CamFollow.MainCanvasPlayerUIInfo = p.Hud.gameObject;
        // The cockpit camera is a child of the cockpit object, so it moves with the ship.
        p.CamFollow.CockPitCamera = Go("CockPitCamera", cockpit.transform).AddComponent<Camera>();

        p.Pool = BuildPool();
        return p;
    }

    /// <summary>
    /// First, reflection gives every public field a placeholder. Names starting with Num are
    /// checked first and get 6. Transform fields get a new holder child named after the field.
    /// GameObject[] fields get an empty array. GameObject fields ending in Prefab get an empty
    /// prefab. Then named fields are overwritten. MissileExplosionPrefab relies on the first pass
    /// having made it. The enemy, indicator and capital-ship prefabs are set back to null, so those
    /// pools have nothing to clone.
    /// </summary>
    static PooledObjectController BuildPool()
    {
        var pool = Go("PooledObjects", null, "PooledObjects").AddComponent<PooledObjectController>();
        foreach (var f in typeof(PooledObjectController).GetFields())
        {
            if (f.Name.StartsWith("Num")) f.SetValue(pool, 6);
            else if (f.FieldType == typeof(Transform)) f.SetValue(pool, Go(f.Name, pool.transform).transform);
            else if (f.FieldType == typeof(GameObject[])) f.SetValue(pool, new GameObject[0]);
            else if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Prefab")) f.SetValue(pool, EngineLoop.MarkAsPrefab(new GameObject(f.Name)));
        }
        // Several weapons share one prefab per family: three plasma-type fields share one, four
        // gun-type fields another, and five missile fields a third.
        pool.PlayerPlasmaShotPrefab = pool.ParticleBlasterPrefab = pool.PlasmaLaserPrefab = Shot<PlayerPlasmaShotController>("PlayerPlasmaShot");
        pool.PlayerGunShotPrefab = pool.RailGunShotPrefab = pool.RipperShotPrefab = pool.ThermalCannonShotPrefab = Shot<PlayerGunShotController>("PlayerGunShot");
        var missile = Shot<MissileController>("PlayerMissile");
        missile.GetComponent<MissileController>().DefaultScale = Vector3.one;
        Go("Trail", missile.transform).AddComponent<TrailRenderer>();
        pool.StandardMissilePrefab = pool.HeavyMissilePrefab = pool.StasisMissilePrefab = pool.ThermalMissilePrefab = pool.PlayerMissilePrefab = missile;
        pool.MissileExplosionPrefab.AddComponent<ParticleSystem>();
        pool.MissileExplosionPrefab.AddComponent<AudioSource>();
        pool.EnemyMissilePrefab = pool.EnemyScoutPrefab = pool.EnemyDestroyerPrefab = pool.ProximityBombPrefab = null;
        pool.OnScreenIndicatorPrefab = pool.OffScreenIndicatorPrefab = pool.TargetLeadIndicatorPrefab = null;
        pool.TerranScoutPrefab = pool.TerranDestroyerPrefab = pool.EnemyTorpedoPrefab = null;
        pool.TerranCapShotPrefab = pool.TerranCapGunPrefab = pool.EnemyCapShotPrefab = pool.EnemyCapGunPrefab = null;
        return pool;
    }

    /// <summary>A pooled shot prefab: the controller, a Rigidbody without gravity, a sphere collider and its impact effect.</summary>
    static GameObject Shot<T>(string name) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        var shot = go.AddComponent<T>();
        var impact = typeof(T).GetField("CollisionImpact");
        impact?.SetValue(shot, Go("Impact", go.transform).AddComponent<ParticleSystem>());
        return EngineLoop.MarkAsPrefab(go);
    }

    /// <summary>
    /// Eighteen clips, Track0 to Track17. The level tests expect TrackN when build index N loads
    /// (for example Track17 for scene 17), and indices 0–17 cover that. Both snapshots belong to
    /// one mixer, and the combat list is empty.
    /// </summary>
    static void BuildAudioManager()
    {
        var audio = new GameObject("AudioManagerGO") { tag = "AudioManager" }.AddComponent<AudioManager>();
        audio.BGMusicAudioSource = Go("BGMusic", audio.transform).AddComponent<AudioSource>();
        audio.CombatMusicAudioSource = Go("CombatMusic", audio.transform).AddComponent<AudioSource>();
        audio.BackGroundMusicMixer = new UnityEngine.Audio.AudioMixer { name = "BackGroundMusic" };
        audio.OutOfCombat = new UnityEngine.Audio.AudioMixerSnapshot(audio.BackGroundMusicMixer);
        audio.InCombat = new UnityEngine.Audio.AudioMixerSnapshot(audio.BackGroundMusicMixer);
        audio.BGMusic = new AudioClip[18];
        for (int i = 0; i < audio.BGMusic.Length; i++) audio.BGMusic[i] = Clip("Track" + i);
        audio.CombatMusic = new AudioClip[0];
        audio.UIClips = new[] { Clip("Click"), Clip("Back"), Clip("Error") };
    }

    /// <summary>
    /// Every object gets a RectTransform, world objects included. SetParent with worldPositionStays
    /// false keeps the child at its local zero under the parent. With a null tag, the default tag
    /// is left alone.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>A screen-space overlay canvas: screen-sized, its centre at the screen centre, so world = pixel.</summary>
    static RectTransform Canvas(string name, string tag)
    {
        var rect = Go(name, null, tag).GetComponent<RectTransform>();
        rect.gameObject.AddComponent<UnityEngine.Canvas>();
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        return rect;
    }

    /// <summary>
    /// The object is named after its tag, or after T when there is no tag. So many untagged parts
    /// share names like "Slider" and are reached only through the fields they are assigned to. Only
    /// Graphic components (Image, Text, TextMeshProUGUI) lose raycasting; Slider, Animator and
    /// AudioSource are left as they are.
    /// </summary>
    static T Ui<T>(Transform parent, string tag) where T : Component
    {
        // HUD graphics take no cursor hits, so only markers show up in CursorController.GoResults.
        T c = Go(tag ?? typeof(T).Name, parent, tag).AddComponent<T>();
        if (c is Graphic g) g.raycastTarget = false;
        return c;
    }

    /// <summary>
    /// 22050 samples, one channel, 44100 Hz, not streamed: half a second of silence.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 22050, 1, 44100, false); }

    /// <summary>
    /// The level scenes' hull colliders, for tests that shoot the player: each hull holds a collider
    /// with ChildShipPlayerHealth, which takes the enemy shots for PlayerHealth (a flat wing-wide
    /// box, inside the ship's sphere fore and aft). Call after Build, inside EngineLoop.Build.
    /// </summary>
    public static void AddHullColliders(Parts p)
    {
        p.Health.CollisionGrind = Go("CollisionGrind", p.Ship.transform);
        p.Health.CollisionGrind.AddComponent<ParticleSystem>();
        foreach (var hull in p.Movement.PlayerShips)
        {
            hull.AddComponent<BoxCollider>().size = new Vector3(12f, 1f, 4f);
            var child = hull.AddComponent<ChildShipPlayerHealth>();
            child.ParentPlayerHealthScript = p.Health;
            child.PlayerControl = p.Movement;
        }
    }
}
