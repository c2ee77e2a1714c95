/*
 * Tests the player's shield and hull on a PlayerRig, which starts at 100 shield and 200 hull. The
 * tests cover bomb damage spilling from shield to hull, death and inventory rollback, the shield
 * regeneration delay, upgrade mods, laser triggers, rock impacts, boost keys, and enemy shots on
 * the hull colliders. Each test builds through EngineLoop and advances frames or time before
 * checking values.
 */
using UnityEngine;
using Xunit;

public class HealthTests : GameTest
{
    PlayerRig.Parts p;

    void Build()
    {
        EngineLoop.Build(() => p = PlayerRig.Build());
        Frames(1);
    }

    [Fact]
    public void J17_BombSpillsOverTheShieldIntoTheHull_HullAtZeroKillsOnce_InventoryRollsBack()
    {
        Build();
        Assert.Equal(100f, p.Health.ShieldHealthValue);
        Assert.Equal(200f, p.Health.HullHealthValue);

        // With 20 shield, a 50 bomb takes those 20 and passes the other 30 to the hull: 200 − 30 =
        // 170.
        p.Health.ShieldHealthValue = 20f;
        p.Health.TakeBombDamage(50f);
        Assert.Equal(0f, p.Health.ShieldHealthValue);
        Assert.Equal(170f, p.Health.HullHealthValue);

        p.Data.Credits += 500;
        p.Data.Missiles = 3;
        // A 500 bomb kills the ship. Over ten frames, PlayerDead runs once and all blocks are
        // stopped once.
        p.Health.TakeBombDamage(500f);
        Frames(10);
        Assert.True(p.Health.isDead && p.Movement.isDead && p.Weapons.isDead);
        Assert.Equal(new[] { "PlayerDead" }, p.Flowchart.ExecutedBlocks);
        Assert.Equal(1, p.Flowchart.StopAllBlocksCount);
        Assert.False(p.Health.ShipCockPit.activeSelf);
        Assert.True(p.Health.ShipExplosions[0].activeSelf);

        // The rollback undoes both the 500 credits added and the missile count set to 3.
        p.Inventory.ReinstateInitialInventory();
        Assert.Equal(1000, p.Data.Credits);
        Assert.Equal(10, p.Data.Missiles);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J17_ABombEqualToTheShield_EmptiesTheShieldAndSparesTheHull()
    {
        Build();
        // Damage equal to the shield empties it without spilling into the hull.
        p.Health.TakeBombDamage(100f);
        Assert.Equal(0f, p.Health.ShieldHealthValue);
        Assert.Equal(200f, p.Health.HullHealthValue);
    }

    [Fact]
    public void J17_ShieldsRegenOnlyAfterTheDelaySinceTheLastHit()
    {
        Build();
        // A 40 bomb leaves 60, which holds through 2.9 s; by 4.0 s the shield is back to about 70.
        p.Health.TakeBombDamage(40f);
        EngineLoop.Run(2.9f);
        Assert.Equal(60f, p.Health.ShieldHealthValue);
        EngineLoop.Run(1.1f);
        Assert.InRange(p.Health.ShieldHealthValue, 69f, 71f);
    }

    [Fact]
    public void J17_UpgradeModsRaiseTheMaximums()
    {
        EngineLoop.Build(() => p = PlayerRig.Build());
        // The mods are set after the build but before the first frame, so startup applies them:
        // 100 × 1.25 = 125 shield and 200 × 1.5 = 300 hull.
        p.Data.ShieldCapModIncrease = 0.25f;
        p.Data.HullCapModIncrease = 0.5f;
        Frames(1);
        Assert.Equal(125f, p.Health.PlayerShieldHealthMax);
        Assert.Equal(300f, p.Health.HullHealthValue);
    }

    [Fact]
    public void J17_ALaserBeamBurnsWhileInside_RammingARockCostsShieldByImpactSpeed()
    {
        Build();
        p.Health.ShieldHealthValue = 50f;
        // A 10-unit trigger cube tagged LaserHit around the origin drains roughly 3 shield over
        // one second.
        var laser = new GameObject("Laser") { tag = "LaserHit" }.AddComponent<BoxCollider>();
        laser.isTrigger = true;
        laser.size = new Vector3(10f, 10f, 10f);
        EngineLoop.Run(1f);
        Assert.InRange(p.Health.ShieldHealthValue, 46.5f, 47.5f);

        Object.Destroy(laser.gameObject);
        p.Health.ShieldHealthValue = 100f;
        // A rock 20 units ahead closing at 200 units per second hits within three frames and costs
        // about 20 shield.
        var rock = new GameObject("Rock").AddComponent<SphereCollider>();
        rock.radius = 5f;
        var rb = rock.gameObject.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rock.transform.position = new Vector3(0f, 0f, 20f);
        rb.velocity = new Vector3(0f, 0f, -200f);
        Frames(3);
        Assert.InRange(p.Health.ShieldHealthValue, 79f, 81f);
        Assert.True(p.Movement.PlayerCollision);
    }

    [Fact]
    public void J17_BoostKeysSpendInventoryBoostsOnShieldFuelAndCoolant_NoneLeftDoesNothing()
    {
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            p.Inventory.UseShieldBoostKey = KeyCode.F1;
            p.Inventory.UseFuelBoostKey = KeyCode.F2;
            p.Inventory.UseCoolantBoostKey = KeyCode.F3;
        });
        Frames(1);
        // A 60 bomb leaves 40 shield; pressing F1 uses one shield boost, leaving one, and raises
        // the shield.
        p.Health.TakeBombDamage(60f);
        float fuel = p.Fuel.FuelValue = 0.2f;
        Input.PressKey(KeyCode.F1);
        Frames(2);
        Assert.Equal(1, p.Inventory.ShieldBoostAmount);
        Assert.True(p.Health.ShieldHealthValue > 40f);

        Input.PressKey(KeyCode.F2);
        Frames(2);
        Assert.Equal(1, p.Inventory.FuelBoostAmount);
        Assert.True(p.Fuel.FuelValue > fuel);

        // With no coolant boosts left, F3 leaves the heat at about 0.9.
        p.Energy.HeatValue = 0.9f;
        p.Inventory.CoolantBoostAmount = 0;
        Input.PressKey(KeyCode.F3);
        Frames(2);
        Assert.True(p.Energy.HeatValue > 0.85f);
    }

    // An enemy gun shot flying in from the right along x, at the height of the ship's wings.
    EnemyShotController Shot(float damage, float x = 30f)
    {
        // The shot stays inactive while it is set up and is activated last, so its startup sees
        // its final damage, speed and start position.
        var go = new GameObject("EnemyShot") { layer = 12 };
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        var shot = go.AddComponent<EnemyShotController>();
        shot.CollisionImpact = new GameObject("Impact").AddComponent<ParticleSystem>();
        shot.PooledObjectControl = p.Pool;
        shot.ShotDamage = damage;
        shot.ShotSpeed = 250f;
        shot.ShotRange = 1000f;
        shot.InitialPos = go.transform.position = new Vector3(x, 0f, 0f);
        // Facing Vector3.left, the shot flies along −x toward the ship at the origin.
        go.transform.rotation = Quaternion.LookRotation(Vector3.left);
        go.SetActive(true);
        return shot;
    }

    [Fact]
    public void J17_AnEnemyShotOnTheHullLowersTheShield_ThenTheHullOnceTheShieldIsGone_NotInABarrelRoll()
    {
        EngineLoop.Build(() => PlayerRig.AddHullColliders(p = PlayerRig.Build()));
        Frames(1);
        // A 30-damage shot comes off the shield alone and stops shield regeneration.
        var first = Shot(30f);
        Frames(10);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(70f, p.Health.ShieldHealthValue);
        Assert.Equal(200f, p.Health.HullHealthValue);
        Assert.False(p.Health.CanRegenShields);

        // With the shield at zero, the next 30 goes to the hull: 200 − 30 = 170.
        p.Health.ShieldHealthValue = 0f;
        Frames(1);
        Shot(30f);
        Frames(10);
        Assert.Equal(0f, p.Health.ShieldHealthValue);
        Assert.Equal(170f, p.Health.HullHealthValue);

        // During a barrel roll the shot does no hull damage.
        p.Movement.BarrelRoll = true;
        Shot(30f);
        Frames(10);
        Assert.Equal(170f, p.Health.HullHealthValue);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J17_AShotInTheSamePhysicsStepAsABomb_KeepsTheBombDamage()
    {
        EngineLoop.Build(() => PlayerRig.AddHullColliders(p = PlayerRig.Build()));
        Frames(1);
        // A shot starting at x 11 hits in the same physics step as the 20 bomb, and both count:
        // 100 − 20 − 30 = 50.
        Shot(30f, 11f);
        p.Health.TakeBombDamage(20f);
        Frames(1);
        Assert.Equal(50f, p.Health.ShieldHealthValue);
    }
}
