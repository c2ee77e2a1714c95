/*
 * Exercises a level's collectables and asteroid mining: fuel, shield, credit and ore pickups, ore
 * crystals, the asteroid spawner, the pulse scan and fracturing asteroids. Each test builds its
 * objects inside the engine loop, mostly around a PlayerRig. It then runs frames or seconds of
 * game time and checks the inventory, the pickup pool and which objects are still active. Pickup
 * makes a PickUp-tagged trigger sphere carrying the pickup component, and Body makes a solid
 * collider with a gravity-free Rigidbody. Tests that depend on chance seed Unity's generator
 * first, so their counts land in fixed ranges.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickupTests : GameTest
{
    PlayerRig.Parts p;

    /// <summary>
    /// Builds a trigger sphere of radius 1 at the given position and returns the pickup component
    /// added to it.
    /// </summary>
    static T Pickup<T>(Vector3 position) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name) { tag = "PickUp" };
        go.transform.position = position;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1f;
        return go.AddComponent<T>();
    }

    [Fact]
    public void J19_AFuelPickupNearby_DriftsIn_AddsABoost_AndTurnsOff()
    {
        FuelPickUpController fuel = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            fuel = Pickup<FuelPickUpController>(new Vector3(0f, 0f, 40f));
        });
        // The fuel pickup starts 40 units ahead. Within 1.2 s it should reach the player, add one
        // boost to make 3, show the notice and deactivate.
        EngineLoop.Run(1.2f);

        Assert.False(fuel.gameObject.activeSelf);
        Assert.Equal(3, p.Inventory.FuelBoostAmount);
        Assert.Equal("+1 FUEL BOOST", p.Inventory.PlusInventoryIndicator.text);
        Assert.True(p.Inventory.NotifyPlayer);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J19_OnlyThePlayerCollectsAPickup()
    {
        ShieldPickUpController shield = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            // An enemy body sits on the shield pickup, 500 units from the player, so the only
            // contact it can get is a non-player one.
            shield = Pickup<ShieldPickUpController>(new Vector3(0f, 0f, 500f));
            var enemy = new GameObject("Enemy") { tag = "Enemy" };
            enemy.transform.position = new Vector3(0f, 0f, 500f);
            enemy.AddComponent<SphereCollider>();
            enemy.AddComponent<Rigidbody>().useGravity = false;
        });
        Frames(5);
        Assert.True(shield.gameObject.activeSelf);
        // The shield boosts stay at 2 and the pickup stays active, so the enemy's touch collected
        // nothing.
        Assert.Equal(2, p.Inventory.ShieldBoostAmount);
    }

    [Fact]
    public void J19_ACreditPickup_HandsItselfToItsIndicator_AndPaysOnContact()
    {
        CreditPickUpController credit = null;
        PickUpIndicator indicator = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            var marker = new GameObject("PickUpMarker", typeof(RectTransform));
            marker.transform.SetParent(p.PickUpCanvas, false);
            marker.AddComponent<Image>();
            indicator = marker.AddComponent<PickUpIndicator>();
            indicator.PickUpIndicatorTrans = marker.GetComponent<RectTransform>();
            indicator.DistanceText = new GameObject("Distance").AddComponent<Text>();
            indicator.Name = new GameObject("Name").AddComponent<Text>();
            marker.SetActive(false);
            // The credit pickup sits 2 units ahead, close enough to be touched within two frames.
            credit = Pickup<CreditPickUpController>(new Vector3(0f, 0f, 2f));
            new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(credit.transform, false);
            credit.CreditAmount = 250;
            // Assigning the marker, which starts inactive, should make the pickup hand itself to
            // the indicator and activate it. This is checked right after the build, before any
            // frame runs.
            credit.OnScreenIndicator = marker;
        });
        Assert.Same(credit.gameObject, indicator.PickUpGo);
        Assert.True(indicator.gameObject.activeSelf);

        Frames(2);
        // The pickup pays its 250 credits, giving a balance of 1250.
        Assert.Equal(1250, p.Inventory.PlayerCredits);
        Assert.False(credit.gameObject.activeSelf);
        Assert.False(indicator.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>A body with a collider and a gravity-free Rigidbody, as asteroids and shots are.</summary>
    static GameObject Body(string name, Vector3 position, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        go.AddComponent<SphereCollider>();
        go.AddComponent<Rigidbody>().useGravity = false;
        return go;
    }

    [Fact]
    public void J19_ShotsAtAnOreCrystal_DropOreOnAboutAQuarterOfHits_EachCollectedOreCountsOne()
    {
        // The fixed seed keeps the number of ore drops inside the asserted range on every run.
        Random.InitState(19);
        OreCrystalController crystal = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            var ore = Pickup<OrePickUpController>(Vector3.zero).gameObject;
            // The ore pickup is marked as the pool's prefab, so hits on the crystal have ore to
            // spawn.
            p.Pool.OrePickUpPrefab = new[] { EngineLoop.MarkAsPrefab(ore) };
            crystal = new GameObject("OreCrystal").AddComponent<OreCrystalController>();
            crystal.transform.position = new Vector3(0f, 0f, 20f);
            crystal.gameObject.AddComponent<SphereCollider>().radius = 2f;
            crystal.MinOreInside = 100;
            // An ore range of 100 to 101 keeps the crystal from running dry over 60 hits.
            crystal.MaxOreInside = 101;
        });
        Frames(1);
        // There are sixty shots. Each exists for one frame at the crystal's centre, then 14 idle
        // frames let any dropped ore drift in and be collected.
        for (int i = 0; i < 60; i++)
        {
            var shot = Body("Shot", crystal.transform.position, "PlayerWeaponShot");
            Frames(1);
            Object.Destroy(shot);
            Frames(14);
        }
        Frames(30);

        // About a quarter of 60 hits is 15, and the range 7 to 25 allows for chance.
        Assert.InRange(p.Inventory.OreAmount, 7, 25);
        Assert.Equal("+1 ORE", p.Inventory.PlusInventoryIndicator.text);
        // Every pooled ore object must be inactive again, meaning all dropped ore was picked up.
        Assert.All(p.Pool.OrePickUps, o => Assert.False(o.activeSelf));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J19_TheSpawner_ScattersAsteroids_AboutOneIn14WithOre_EachStopsAtItsTravelLimit()
    {
        // The fixed seed keeps the count of asteroids with ore inside the asserted range.
        Random.InitState(14);
        var field = new GameObject("AsteroidField");
        EngineLoop.Build(() =>
        {
            var asteroid = Body("Asteroid", Vector3.zero);
            asteroid.AddComponent<AsteroidController>();
            var spawner = new GameObject("AsteroidSpawner").AddComponent<AsteroidSpawner>();
            spawner.Asteroids = new[] { EngineLoop.MarkAsPrefab(asteroid) };
            // A count range of 140 to 141 must give exactly 140, because Unity's integer
            // Random.Range excludes its upper bound.
            spawner.minCount = 140;
            spawner.maxCount = 141;
            spawner.AsteroidParent = field;
            spawner.ExplosionPower = 5000f;
            spawner.ExplosionRadius = 100f;
            // The explosion scatters the asteroids outward, and each should halt at this 40-unit
            // limit. The test expects each to end between 30 and 60 units from the origin.
            spawner.MaxDistanceForAstroidToTravel = 40f;
        });
        EngineLoop.Run(0.7f);

        var asteroids = field.GetComponentsInChildren<AsteroidController>();
        Assert.Equal(140, asteroids.Length);
        // About one in 14 of 140 asteroids is 10, and the range 4 to 20 allows for chance.
        Assert.InRange(System.Array.FindAll(asteroids, a => a.HasOre).Length, 4, 20);
        Assert.All(asteroids, a =>
        {
            Assert.Equal(40f, a.MaxDistanceAwayFromStart);
            // A zero velocity after 0.7 s shows each asteroid has stopped.
            Assert.Equal(Vector3.zero, a.GetComponent<Rigidbody>().velocity);
            Assert.InRange(a.transform.position.magnitude, 30f, 60f);
        });
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J19_ThePulseScan_MarksOreAsteroidsInRange_ThenResets()
    {
        PulseScanController scan = null;
        AsteroidController ore = null, plain = null, far = null;
        // Makes a solid body with an asteroid component and sets its ore flag.
        AsteroidController Asteroid(Vector3 at, bool hasOre)
        {
            var a = Body("Asteroid", at).AddComponent<AsteroidController>();
            a.HasOre = hasOre;
            return a;
        }
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            scan = new GameObject("PulseScan").AddComponent<PulseScanController>();
            scan.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            scan.ScanButton = KeyCode.F;
            scan.ScanRange = 100f;
            scan.ScanMoveSpeed = 100f;
            // Two asteroids sit about 36 units away, sqrt(20² + 30²), one with ore and one
            // without. A third, with ore, sits 300 units away, outside the 100 scan range.
            ore = Asteroid(new Vector3(20f, 0f, 30f), true);
            plain = Asteroid(new Vector3(-20f, 0f, 30f), false);
            far = Asteroid(new Vector3(0f, 0f, 300f), true);
        });
        EngineLoop.Run(0.5f);
        // Nothing is marked before the scan key is pressed.
        Assert.False(ore.Scanned);

        // Pressing F starts the scan. Within 2 s it should mark only the near asteroid with ore,
        // then shrink back to zero scale.
        Input.PressKey(KeyCode.F);
        EngineLoop.Run(2f);
        Assert.True(ore.Scanned);
        Assert.False(plain.Scanned);
        Assert.False(far.Scanned);
        Assert.Equal(Vector3.zero, scan.transform.localScale);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J19_ExplodeAsteroid_SwapsInItsPieces_Once()
    {
        FractureAsteroid asteroid = null;
        GameObject whole = null, fractured = null;
        EngineLoop.Build(() =>
        {
            asteroid = new GameObject("Asteroid") { tag = "Asteroid" }.AddComponent<FractureAsteroid>();
            asteroid.gameObject.AddComponent<AudioSource>();
            // A one-second mono clip at 44100 Hz gives the audio source something to play.
            asteroid.AsteroidExplosion = AudioClip.Create("Boom", 44100, 1, 44100, false);
            whole = new GameObject("Whole");
            whole.transform.SetParent(asteroid.transform, false);
            fractured = new GameObject("Fractured");
            fractured.transform.SetParent(asteroid.transform, false);
            // These three child bodies should become the asteroid's pieces, counted once the first
            // frame has run.
            for (int i = 0; i < 3; i++) Body("Piece" + i, Vector3.zero).transform.SetParent(fractured.transform, false);
            new GameObject("Blast").AddComponent<ParticleSystem>().transform.SetParent(asteroid.transform, false);
            new GameObject("Glow").AddComponent<Light>().transform.SetParent(asteroid.transform, false);
            asteroid.WholeAsteroid = whole;
            asteroid.FracturedAsteroidGO = fractured;
        });
        Frames(1);
        // The fractured group starts hidden.
        Assert.False(fractured.activeSelf);
        Assert.Equal(3, asteroid.Pieces.Count);

        asteroid.ExplodeAsteroid(10f);
        // A second call must leave the single-explosion state: whole model hidden, pieces shown,
        // effect and sound playing, light off.
        asteroid.ExplodeAsteroid(10f);
        Assert.True(asteroid.Exploded);
        Assert.False(whole.activeSelf);
        Assert.True(fractured.activeSelf);
        Assert.True(asteroid.ExplosionEffect.isPlaying);
        Assert.False(asteroid.ExplosionLight.enabled);
        Assert.True(asteroid.GetComponent<AudioSource>().isPlaying);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
