/*
 * Drives enemy and friendly turrets through simulated frames and checks their aim, firing,
 * reloading and target choice. Level builds the player rig, a LevelController and the two enemy
 * shot pools into the shared field p; each test calls it before building turrets, then reads shots
 * back from p.Pool. Turret assembles the full component set on one object, so the tests check only
 * what the controllers do together. Every test advances time only through Frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TurretTests : GameTest
{
    /// <summary>
    /// Set inside Level's build callback; the tests read Pool, Ship and Health from it, so it is
    /// null until Level has run.
    /// </summary>
    PlayerRig.Parts p;

    // A level with the player's rig, its LevelController and the enemy shot pools.
    void Level()
    {
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            new GameObject("LevelController") { tag = "LevelController" }.AddComponent<LevelCounters>();
            p.Pool.EnemyPlasmaShotPrefab = Shot("EnemyPlasmaShot");
            p.Pool.EnemyGunShotPrefab = Shot("EnemyGunShot");
            // The pools hold 20 plasma and 40 gun shots; Active counts how many of them are in
            // flight.
            p.Pool.NumEnemyPlasmaShotsToPool = 20;
            p.Pool.NumEnemyGunShotsToPool = 40;
        });
    }

    static GameObject Shot(string name)
    {
        var go = new GameObject(name) { layer = 12 };
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        var impact = new GameObject("Impact");
        impact.transform.SetParent(go.transform);
        go.AddComponent<EnemyShotController>().CollisionImpact = impact.AddComponent<ParticleSystem>();
        return EngineLoop.MarkAsPrefab(go);
    }

    static GameObject Flash(Transform parent)
    {
        var go = new GameObject("MuzzleFlash");
        go.transform.SetParent(parent);
        go.AddComponent<MuzzleFlashRandomize>();
        new GameObject("Light").AddComponent<Light>().transform.SetParent(go.transform);
        return go;
    }

    // A turret as it stands in a level: its body turns (TurretMovementController), the tracking
    // leads the target, the weapon fires from WeaponPos.
    static GameObject Turret(Vector3 at, bool friendly)
    {
        // Hostile turrets are tagged Enemy and friendly ones stay Untagged, so the two kinds can
        // be told apart by tag.
        var go = new GameObject(friendly ? "FriendlyTurret" : "Turret") { tag = friendly ? "Untagged" : "Enemy" };
        go.transform.position = at;
        // Kinematic, so physics never pushes the turret; only its controllers turn it.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<AudioSource>();
        var pos = new GameObject("WeaponPos").transform;
        pos.SetParent(go.transform);
        // The muzzle sits 5 units ahead on local z, so aim assertions measure from WeaponPos
        // rather than from the turret's centre.
        pos.localPosition = new Vector3(0, 0, 5);
        go.AddComponent<TurretMovementController>().TurnSpeed = 180f;
        if (friendly)
        {
            // The 600-unit trigger covers both enemies in the friendly test, which lie about 100
            // and 304 units away, so range alone cannot decide the target.
            var trigger = go.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 600f;
            var w = go.AddComponent<FriendlyTurretWeaponController>();
            w.WeaponPos = pos; w.EnergyDamage = 3; w.GunDamage = 7; w.ShotSpeed = 2000;
            // The clip is 441 samples at 44100 Hz, which is 0.01 s of mono audio; the cannon
            // reuses the same array.
            w.EnergyWeaponAudio = new[] { AudioClip.Create("Plasma", 441, 1, 44100, false) };
            w.CannonWeaponAudio = w.EnergyWeaponAudio;
            w.WeaponAudioSource = go.GetComponent<AudioSource>();
            w.EnergyMuzzleFlash = Flash(go.transform);
            w.CannonMuzzleFlash = Flash(go.transform);
        }
        else
        {
            go.AddComponent<SphereCollider>().radius = 3f;
            var health = go.AddComponent<EnemyHealthController>();
            health.EnemyType = EnemyHealthController.EnemyClass.Turret;
            health.DamageParticleEffects = new ParticleSystem[0];
            var w = go.AddComponent<TurretWeaponController>();
            w.WeaponPos = pos; w.EnergyDamage = 3; w.GunDamage = 7; w.ShotSpeed = 2000;
            w.EnergyWeaponAudio = new[] { AudioClip.Create("Plasma", 441, 1, 44100, false) };
            w.CannonWeaponAudio = w.EnergyWeaponAudio;
            w.WeaponAudioSource = go.GetComponent<AudioSource>();
            w.EnergyMuzzleFlash = Flash(go.transform);
            w.CannonMuzzleFlash = Flash(go.transform);
        }
        go.AddComponent<TurretTrackingController>();
        return go;
    }

    static int Active(System.Collections.Generic.List<GameObject> pool) { return pool.Count(s => s.activeSelf); }

    [Fact]
    public void J23_TurretTurnsOnThePlayer_PlasmaWhileShieldsUp_ReloadsFor2s_GunsAfter()
    {
        // Seeds Unity's random generator so that the exact frame counts asserted below give the
        // same result on every run.
        Random.InitState(1);
        Level();
        GameObject turret = null;
        EngineLoop.Build(() => turret = Turret(new Vector3(0, 0, 300), false));
        var weapon = turret.GetComponent<TurretWeaponController>();
        // One enemy turret has been built, so the static counter reads 1.
        Assert.Equal(1, LevelCounters.EnemyTurretCounter);

        Frames(16);
        // Five plasma shots come out in 16 frames and the turret is then reloading, with exactly
        // those five shots active in the pool.
        Assert.Equal(5, weapon.PlasmaShotCount);
        Assert.True(weapon.Reloading);
        Assert.Equal(5, Active(p.Pool.EnemyPlasmaShots));
        var shot = p.Pool.EnemyPlasmaShotControl.First(s => s.gameObject.activeSelf);
        Assert.True(shot.isEnergyShot);
        // The damage matches the EnergyDamage of 3 set in Turret.
        Assert.Equal(3f, shot.ShotDamage);

        Frames(90);
        Assert.True(weapon.Reloading);
        // During the reload the muzzle keeps tracking and points within 1 degree of the player's
        // ship.
        Assert.InRange(Vector3.Angle(weapon.WeaponPos.forward, p.Ship.transform.position - weapon.WeaponPos.position), 0f, 1f);
        Frames(12);
        Assert.False(weapon.Reloading);
        // The reload ends within the next 12 frames and plasma fire resumes.
        Assert.True(weapon.PlasmaShotCount > 0);

        // With shields at 0 the turret switches to gun shots, whose damage of 7 matches GunDamage.
        p.Health.ShieldHealthValue = 0;
        Frames(3);
        Assert.True(weapon.GunShotCount > 0);
        Assert.Equal(7f, p.Pool.EnemyGunShotControl.First(s => s.gameObject.activeSelf).ShotDamage);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static EnemyHealthController Enemy(string name, EnemyHealthController.EnemyClass type, Vector3 at, Vector3 velocity)
    {
        var go = new GameObject(name) { tag = "Enemy", layer = 13 };
        go.transform.position = at;
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.velocity = velocity;
        go.AddComponent<SphereCollider>().radius = 4f;
        var health = go.AddComponent<EnemyHealthController>();
        health.EnemyType = type;
        health.DamageParticleEffects = new ParticleSystem[0];
        return health;
    }

    [Fact]
    public void J23_FriendlyTurretLeadsTheNearestNonCapitalEnemy_AndHitsIt()
    {
        Level();
        GameObject turret = null;
        EnemyHealthController capital = null, drone = null;
        EngineLoop.Build(() =>
        {
            turret = Turret(new Vector3(500, 0, 0), true);
            capital = Enemy("Cruiser", EnemyHealthController.EnemyClass.CapitalShip, new Vector3(500, 0, 100), Vector3.zero);
            drone = Enemy("Drone", EnemyHealthController.EnemyClass.Drone, new Vector3(450, 0, 300), new Vector3(100, 0, 0));
        });
        var weapon = turret.GetComponent<FriendlyTurretWeaponController>();
        var tracking = turret.GetComponent<TurretTrackingController>();
        Frames(3);
        // The capital ship is nearer (100 units against about 304) yet left out of the list, so
        // only the drone can be chosen.
        Assert.Equal(new[] { drone.gameObject }, weapon.Enemies);
        Assert.Same(drone.gameObject, weapon.AITarget);

        Frames(40);
        Vector3 lead = tracking.InterceptPoint - drone.transform.position;
        // The drone moves 100 units/s along x. At roughly 300 units and a ShotSpeed of 2000, a
        // shot flies about 0.15 s, which gives about 15 units of lead; the range 10 to 20 brackets
        // that.
        Assert.InRange(lead.x, 10f, 20f);
        Assert.InRange(Vector3.Angle(weapon.WeaponPos.forward, tracking.InterceptPoint - weapon.WeaponPos.position), 0f, 1f);
        Frames(100);
        // Hitting lowers the drone's shield, while the cruiser's shield stays full.
        Assert.True(drone.ShieldHealth < drone.MaxShieldHealth);
        Assert.Equal(capital.MaxShieldHealth, capital.ShieldHealth);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J23_PausedOrDeadTurretHoldsFire()
    {
        Level();
        GameObject turret = null;
        EngineLoop.Build(() => turret = Turret(new Vector3(0, 0, 300), false));
        var weapon = turret.GetComponent<TurretWeaponController>();
        // One frame runs before DialogueOn is set, so the turret is already live when the pause
        // starts.
        Frames(1);
        weapon.DialogueOn = true;
        Frames(20);
        Assert.Equal(0, weapon.PlasmaShotCount);
        weapon.DialogueOn = false;
        // Dialogue is cleared but the turret is marked dead, so the next frames test death alone.
        turret.GetComponent<EnemyHealthController>().isDead = true;
        Frames(4);
        Assert.Equal(0, weapon.PlasmaShotCount);
        // No shot is active in the pool, so nothing was fired and then hidden.
        Assert.Equal(0, Active(p.Pool.EnemyPlasmaShots));
    }
}
