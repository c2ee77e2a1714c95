/*
 * Drives the player's weapons through a simulated engine loop. Each test builds a player rig,
 * holds or presses named input actions, steps frames, then checks pooled projectiles, heat, ammo
 * and HUD text. The shared field p is set only inside the build callback, so Build must run before
 * any frame stepping. The intercept test calls the lead math directly and steps no frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// Rig parts for the current test, assigned inside the EngineLoop.Build callback and null until
    /// then.
    /// </summary>
    PlayerRig.Parts p;

    void Build()
    {
        EngineLoop.Build(() => p = PlayerRig.Build());
        // One frame after building lets the rig run once before a test starts driving input.
        Frames(1);
    }

    /// <summary>
    /// Number of pool entries active in the hierarchy, which the tests read as projectiles
    /// currently in flight.
    /// </summary>
    static int Active(System.Collections.Generic.List<GameObject> pool) { return pool.Count(g => g.activeInHierarchy); }

    [Fact]
    public void J16_FirePrimary_ShootsPooledBoltsAndHeats_SwitchWeapon_FiresTheCannon_FireMissile_LaunchesAtTheTarget()
    {
        Build();
        var input = p.Input;
        input.Hold("FirePrimary", true);
        Frames(50);
        // 4.24 shots a second from GameData: one at once, then one every 12 frames.
        Assert.Equal(5, Active(p.Pool.PlayerPlasmaShots));
        // Five shots each adding (1/4.24)/7.5 of heat: 5 × 0.2358 / 7.5 ≈ 0.157, checked to three
        // decimals.
        Assert.Equal(5 * (1f / 4.24f) / 7.5f, p.Energy.HeatValue, 3);
        Assert.Equal("PlasmaBolt", p.Pool.PlayerPlasmaShots[0].name);
        input.Hold("FirePrimary", false);

        input.Press("SwitchWeapon");
        Frames(2);
        Assert.False(p.Weapons.UsingEnergyWeapon);
        Assert.Equal("VULCAN", GameObject.FindGameObjectWithTag("CurrentWeaponText").GetComponent<TMPro.TextMeshProUGUI>().text);
        input.Hold("FirePrimary", true);
        Frames(3);
        Assert.True(Active(p.Pool.PlayerGunShots) > 0);
        input.Hold("FirePrimary", false);

        var enemy = new GameObject("Enemy");
        enemy.transform.position = new Vector3(100f, 0f, 300f);
        p.Targeting.CurrentSelectedTarget = enemy;
        input.Press("FireMissile");
        Frames(2);
        // Single also asserts that exactly one missile from the pool is active.
        GameObject missile = p.Pool.StandardMissiles.Single(g => g.activeInHierarchy);
        Assert.Same(enemy, missile.GetComponent<MissileController>().Target);
        // One missile spent from the starting ten, with the HUD count following it.
        Assert.Equal(9, p.Data.Missiles);
        Assert.Equal("9", GameObject.FindGameObjectWithTag("CurrentMissileCountText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Frames(60);
        // The enemy starts about 316 units away (√(100² + 300²)), so being under 300 after 60
        // frames shows the missile has closed on it.
        Assert.True(Vector3.Distance(missile.transform.position, enemy.transform.position) < 300f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J16_FullHeat_HalvesTheRateOfFire_UntilItCoolsBelowOne()
    {
        Build();
        float rof = p.Weapons.CurrentEnergyROF;
        p.Input.Hold("FirePrimary", true);
        Frames(1);
        // Heat is forced to full only after firing has begun.
        p.Energy.HeatValue = 1f;
        Frames(1);
        // At full heat both the energy and cannon rates are half their base values.
        Assert.Equal(rof / 2f, p.Weapons.CurrentEnergyROF, 4);
        Assert.Equal(p.Data.CannonWeaponROF / 2f, p.Weapons.CurrentCannonROF, 4);
        p.Input.Hold("FirePrimary", false);
        // Five frames after release, heat has dropped below one and the energy rate is back to its
        // base.
        Frames(5);
        Assert.Equal(rof, p.Weapons.CurrentEnergyROF, 4);
    }

    [Fact]
    public void J16_NoMissilesLeft_FlashesAndReloadsToTheCapAfterFiveSeconds()
    {
        EngineLoop.Build(() => p = PlayerRig.Build());
        // Set before the first frame: the starting count stays ten, but the reload cap becomes
        // twelve.
        p.Data.MissileCapModIncrease = 2f;
        Frames(1);
        Assert.Equal(10, p.Data.Missiles);
        p.Data.Missiles = 0;
        p.Input.Press("FireMissile");
        Frames(2);
        Assert.True(p.Missiles.NoMissiles);
        Assert.Equal(0, Active(p.Pool.StandardMissiles));
        Assert.NotEqual(Color.clear, GameObject.FindGameObjectWithTag("NoMissilesText").GetComponent<TMPro.TextMeshProUGUI>().color);

        // Just past the five-second reload.
        EngineLoop.Run(5.1f);
        Assert.False(p.Missiles.NoMissiles);
        Assert.Equal(12, p.Data.Missiles);
    }

    [Fact]
    public void J16_NoShotsWhileWarpingInDialogueOrDead()
    {
        Build();
        var input = p.Input;
        input.Hold("FirePrimary", true);
        // Each blocking state (warp, pause, death) is held for five frames with the trigger down.
        p.Movement.Warping = true;
        p.Movement.WarpToPos = new Vector3(0f, 0f, 5000f);
        Frames(5);
        p.Movement.Warping = false;
        p.Movement.PlayerShipPause();
        Frames(5);
        p.Movement.PlayerShipGo();
        p.Health.isDead = true;
        Frames(5);
        Assert.Equal(0, Active(p.Pool.PlayerPlasmaShots));
        p.Health.isDead = false;
        Frames(1);
        // One frame after death is cleared gives exactly one bolt, since the first shot fires at
        // once.
        Assert.Equal(1, Active(p.Pool.PlayerPlasmaShots));
    }

    [Fact]
    public void J16_ALeadTargetSteersTheBolts()
    {
        Build();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(200f, 0f, 400f);
        p.Weapons.CurrentLeadTarget = target;
        // A single press, so that exactly one bolt is in flight for Single to find.
        p.Input.Press("FirePrimary");
        Frames(20);
        GameObject bolt = p.Pool.PlayerPlasmaShots.Single(g => g.activeInHierarchy);
        Vector3 toTarget = (target.transform.position - bolt.transform.position).normalized;
        // A dot product above 0.99 means the bolt's heading is within about 8 degrees of the
        // target.
        Assert.True(Vector3.Dot(bolt.transform.forward, toTarget) > 0.99f);
    }

    [Fact]
    public void J16_LeadIntercept_MeetsAMovingTarget_AndAimsAtAStillOne()
    {
        Vector3 target = new Vector3(0f, 0f, 1000f), velocity = new Vector3(100f, 0f, 0f);
        Vector3 hit = TargetLeadIndicator.FirstOrderIntercept(Vector3.zero, Vector3.zero, 1000f, target, velocity);
        // The target moves 100 units per second sideways and the bolt travels at 1000, so t =
        // 1/√0.99 ≈ 1.005 and hit.x ≈ 100.5. The sideways travel time must match the bolt's flight
        // time.
        float t = (hit.x - target.x) / velocity.x;
        Assert.Equal(hit.magnitude / 1000f, t, 3);
        Assert.Equal(target, TargetLeadIndicator.FirstOrderIntercept(Vector3.zero, Vector3.zero, 1000f, target, Vector3.zero));
        // A bolt at speed 10 can never catch a target moving away at 50, so the intercept time
        // comes back as 0.
        Assert.Equal(0f, TargetLeadIndicator.FirstOrderInterceptTime(10f, target, new Vector3(0f, 0f, 50f)));
    }

    [Fact]
    public void J16_IonLaser_BurnsTheEnemyItsHitEffectTouches_ThroughAChildPart_AndStopsWhenReleased()
    {
        EnemyHealthController enemy = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            new GameObject("LevelController") { tag = "LevelController" }.AddComponent<LevelCounters>();
            // The ion laser's hit effect holds the trigger that hands the beam's damage on.
            var hit = p.Weapons.IonLaserHitEffect;
            hit.AddComponent<SphereCollider>().isTrigger = true;
            hit.AddComponent<SendLaserDamage>();
            var ship = new GameObject("Cruiser") { tag = "Enemy", layer = 13 };
            ship.transform.position = new Vector3(0f, 5f, 400f);
            enemy = ship.AddComponent<EnemyHealthController>();
            enemy.DamageParticleEffects = new ParticleSystem[0];
            // The collider sits on a child hull, so the damage has to find the
            // EnemyHealthController on the parent ship.
            var part = new GameObject("Hull") { layer = 13 };
            part.transform.SetParent(ship.transform, false);
            part.AddComponent<SphereCollider>().radius = 10f;
        });
        p.Data.EnergyWeaponType = GameData.EnergyWeapon.IonLaser;
        p.Data.EnergyWeaponDamage = 5f;
        Frames(1);
        p.Input.Hold("FirePrimary", true);
        Frames(51);
        var laser = p.Weapons.IonLaserHitEffect.GetComponent<SendLaserDamage>();
        // Although the laser touched the child hull, it resolved the parent's health controller.
        Assert.Same(enemy, laser.EnemyHealthControl);
        // 5 x 20 a second, for the frames the hit effect stayed on the hull.
        Assert.InRange(enemy.MaxShieldHealth - enemy.ShieldHealth, 90f, 100f);

        p.Input.Hold("FirePrimary", false);
        Frames(2);
        // After two frames for the beam to shut off, the shield value is recorded and must not
        // change over the next twenty.
        float shield = enemy.ShieldHealth;
        Frames(20);
        Assert.False(p.Weapons.IonLaserHitEffect.activeSelf);
        Assert.Equal(shield, enemy.ShieldHealth);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
