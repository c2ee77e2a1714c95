using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The enemy side of a level scene, as the level prefabs hold it: pooled enemy ships (health, AI,
/// weapons, movement, HUD markers), their shots, the ship explosions beside the pools, and the pooled
/// on-screen markers and off-screen arrows. Call inside EngineLoop.Build, after PlayerRig.Build.
/// </summary>
public static class EnemyRig
{
    /// <summary>The pool's scouts and destroyers (markers switched off), their shots, explosions and the markers' pools.</summary>
    public static void Enemies(PlayerRig.Parts p)
    {
        p.Pool.EnemyScoutPrefab = Ship("EnemyScout", EnemyHealthController.EnemyClass.Scout, true);
        p.Pool.EnemyDestroyerPrefab = Ship("EnemyDestroyer", EnemyHealthController.EnemyClass.Destroyer, true);
        Shots(p.Pool, 60);
        Explosions(p.Pool);
        Markers(p);
    }

    /// <summary>The enemy plasma and gun shot pools.</summary>
    public static void Shots(PooledObjectController pool, int count)
    {
        pool.EnemyPlasmaShotPrefab = Shot("EnemyPlasmaShot");
        pool.EnemyGunShotPrefab = Shot("EnemyGunShot");
        pool.NumEnemyPlasmaShotsToPool = pool.NumEnemyGunShotsToPool = count;
    }

    /// <summary>
    /// An enemy ship prefab (kept inactive: the pool hands it out): health, AI, weapons unless unarmed (shots at 400)
    /// and movement, with its six obstacle probes. With markers, it carries both HUD markers switched
    /// off and its own health bars (health enables before a marker's Start would find pooled ones).
    /// </summary>
    public static GameObject Ship(string name, EnemyHealthController.EnemyClass type, bool markers, bool armed = true)
    {
        var go = Go(name, "Enemy");
        go.layer = 13;
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 3f;
        go.AddComponent<AudioSource>();
        foreach (string t in new[] { "FwdRCPos", "BwdRCPos", "LeftRCPos", "RightRCPos", "UpRCPos", "DownRCPos" }) Go(t, t, go.transform);
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = type;
        health.DamageParticleEffects = new ParticleSystem[0];
        var action = go.AddComponent<ActionController>();
        action.NumWayPointsToCreate = 3;
        action.PlayerOverShootTimerLimit = 2f;
        if (armed)
        {
            var weapons = go.AddComponent<EnemyWeaponController>();
            weapons.EnemyShotSpeed = 400f;
            weapons.EnergyWeaponAudio = new[] { Clip("Plasma") };
            weapons.CannonWeaponAudio = new[] { Clip("Gun") };
            weapons.LeftEnergyWeaponPos.Add(Go("LeftGun", null, go.transform).transform);
            weapons.RightEnergyWeaponPos.Add(Go("RightGun", null, go.transform).transform);
        }
        go.AddComponent<EnemyScoutController>().EnemyFlyingSound = Clip("Engine");
        if (markers)
        {
            var marker = go.AddComponent<OnScreenIndicator>();
            marker.ShieldHealthSlider = Go("ShieldBar", null, go.transform).AddComponent<Slider>();
            marker.HullHealthSlider = Go("HullBar", null, go.transform).AddComponent<Slider>();
            marker.enabled = go.AddComponent<AddOffScreenIndicator>().enabled = false;
        }
        return EngineLoop.MarkAsPrefab(go);
    }

    /// <summary>A pooled enemy shot prefab (layer 12) with its impact effect.</summary>
    public static GameObject Shot(string name)
    {
        var go = Go(name);
        go.layer = 12;
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<EnemyShotController>().CollisionImpact = Go("Impact", null, go.transform).AddComponent<ParticleSystem>();
        return EngineLoop.MarkAsPrefab(go);
    }

    /// <summary>The pooled ship explosions (two small, two large) beside the pools, and the scene's tagged ship explosion effect.</summary>
    public static PooledExplosionController Explosions(PooledObjectController pool)
    {
        var explosions = pool.gameObject.AddComponent<PooledExplosionController>();
        var boom = Go("SmallExplosion", "ShipExplosionEffect");
        boom.AddComponent<ParticleSystem>();
        boom.AddComponent<AudioSource>();
        boom.AddComponent<ExplosionsParticleSystemScaler>();
        explosions.SmallShipExplosionPrefabs = new[] { EngineLoop.MarkAsPrefab(Object.Instantiate(boom)) };
        explosions.LargeShipExplosionPrefab = EngineLoop.MarkAsPrefab(Object.Instantiate(boom));
        explosions.SmallExplosionsHolder = Go("SmallExplosions").transform;
        explosions.LargeExplosionsHolder = Go("LargeExplosions").transform;
        explosions.NumSmallExplosionsToPool = explosions.NumLargeExplosionsToPool = 2;
        return explosions;
    }

    /// <summary>The pooled on-screen markers (an image whose parts OnScreenIndicator finds by tag) and off-screen arrows.</summary>
    public static void Markers(PlayerRig.Parts p)
    {
        p.IndicatorCanvas.gameObject.AddComponent<CanvasScaler>();
        var marker = Ui<Image>("OnScreenMarker", null, null).gameObject;
        Ui<Image>("TargetSelectedImage", "TargetSelectedImage", marker.transform).gameObject.AddComponent<Animator>();
        foreach (string tag in new[] { "OnScreenIndDistance", "OnScreenIndName" }) Ui<TextMeshProUGUI>(tag, tag, marker.transform);
        foreach (string tag in new[] { "OnScreenIndTargetHullSlider", "OnScreenIndTargetShieldSlider" }) Ui<Slider>(tag, tag, marker.transform);
        Ui<Image>("RangeIndicator", "RangeIndicator", marker.transform);
        p.Pool.OnScreenIndicatorPrefab = EngineLoop.MarkAsPrefab(marker);
        var arrow = Ui<Image>("OffScreenArrow", null, null).gameObject;
        Ui<TextMeshProUGUI>("Distance", null, arrow.transform);
        p.Pool.OffScreenIndicatorPrefab = EngineLoop.MarkAsPrefab(arrow);
        p.Pool.NumOnScreenIndicatorsToPool = p.Pool.NumOffScreenIndicatorsToPool = 30;
    }

    public static GameObject Go(string name, string tag = null, Transform parent = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>The pool's proximity bomb: a mine that chases its target and deals 10 on contact.</summary>
    public static GameObject ProximityBomb()
    {
        var bomb = Go("ProximityBomb", "Enemy");
        bomb.SetActive(false);
        bomb.AddComponent<Rigidbody>().useGravity = false;
        bomb.AddComponent<SphereCollider>().radius = 2f;
        bomb.AddComponent<EnemyHealthController>().EnemyType = EnemyHealthController.EnemyClass.Mine;
        bomb.AddComponent<CloakBombController>().Damage = 10f;
        return EngineLoop.MarkAsPrefab(bomb);
    }

    public static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

    static T Ui<T>(string name, string tag, Transform parent) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (tag != null) go.tag = tag;
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }
}
