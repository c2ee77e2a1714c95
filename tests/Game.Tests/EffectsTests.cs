/*
 * Tests the visual-effect helpers: the explosion pool's fill and lookups, the muzzle flash,
 * fractured-object explosions, decal lifetimes, explosion sounds, switching effects off when a
 * ship dies, the mesh-collider swap, and the SU laser impact and explosion timers. Each test
 * builds its objects with EngineLoop.Build, runs a counted number of frames or seconds, and checks
 * state just before and just after each timed change. Fixed random seeds decide which pooled
 * object a random lookup returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
    // The level's pool object (tag PooledObjects) with its explosion prefabs and holders.
    static PooledExplosionController ExplosionPool(int smallPasses, int large)
    {
        PooledExplosionController pool = null;
        EngineLoop.Build(() =>
        {
            // Two small prefabs, so each pass adds two entries to the small pool.
            var prefabs = new[] { Prefab("SmallA"), Prefab("SmallB") };
            pool = Make<PooledExplosionController>("PooledObjects");
            pool.tag = "PooledObjects";
            pool.SmallShipExplosionPrefabs = prefabs;
            pool.LargeShipExplosionPrefab = Prefab("Large");
            pool.SmallExplosionsHolder = new GameObject("Small").transform;
            pool.LargeExplosionsHolder = new GameObject("Large").transform;
            // A number of passes over the small prefabs, not a total: 2 passes with 2 prefabs give
            // 4 small explosions.
            pool.NumSmallExplosionsToPool = smallPasses;
            pool.NumLargeExplosionsToPool = large;
        });
        Frames(1);
        return pool;
    }

    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<ParticleSystem>();
        return EngineLoop.MarkAsPrefab(go);
    }

    static MuzzleFlashRandomize MuzzleFlash()
    {
        MuzzleFlashRandomize flash = null;
        EngineLoop.Build(() =>
        {
            flash = Make<MuzzleFlashRandomize>("Flash");
            // Minimum and maximum scale are both 2, so the random scale always comes out as 2.
            flash.RandomScale = true; flash.MinScale = 2; flash.MaxScale = 2;
            var mesh = new GameObject("Mesh"); mesh.AddComponent<MeshRenderer>(); mesh.transform.SetParent(flash.transform);
            var light = new GameObject("Light"); light.AddComponent<Light>(); light.transform.SetParent(flash.transform);
        });
        return flash;
    }

    [Fact]
    public void J24_PooledExplosionIsIdle_FlashHidesAfter005s_FractureExplodesAfter01s()
    {
        Random.InitState(3);
        var pool = ExplosionPool(2, 1);
        Assert.Equal(4, pool.SmallShipExplosions.Count);
        Assert.All(pool.SmallShipExplosions, e => Assert.Same(pool.SmallExplosionsHolder, e.transform.parent));
        // With the first one busy, the lookup has to return an inactive one from the list.
        pool.SmallShipExplosions[0].SetActive(true);
        GameObject boom = pool.GetPooledRandomSmallExplosionInstance(pool.SmallShipExplosions);
        Assert.False(boom.activeSelf);
        Assert.Contains(boom, pool.SmallShipExplosions);

        var flash = MuzzleFlash();
        var mesh = flash.GetComponentInChildren<MeshRenderer>();
        var light = flash.GetComponentInChildren<Light>();
        // The flash stays hidden until ShowFlash.
        Assert.False(mesh.enabled);
        flash.ShowFlash();
        Assert.True(mesh.enabled && light.enabled && flash.FlashShown);
        Assert.Equal(new Vector3(2, 2, 2), flash.transform.localScale);
        // Still shown after two frames and gone after the third, which brackets the 0.05 s in the
        // test name.
        Frames(2);
        Assert.True(mesh.enabled);
        Frames(1);
        Assert.False(mesh.enabled || light.enabled || flash.FlashShown);

        FracturedObject rock = null;
        EngineLoop.Build(() =>
        {
            rock = Make<FracturedObject>("Rock");
            rock.transform.position = new Vector3(5, 0, 0);
            rock.gameObject.AddComponent<ExplodeFracturedObject>().ExplodeForce = 40;
        });
        // Not exploded after five frames and exploded after seven, which brackets 0.1 s.
        Frames(5);
        Assert.False(rock.Exploded);
        Frames(2);
        Assert.True(rock.Exploded);
        // It explodes at the rock's position with the configured force of 40.
        Assert.Equal(new Vector3(5, 0, 0), rock.ExplosionPosition);
        Assert.Equal(40, rock.ExplosionForce);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J24_BusyPools_SmallReusesAnyOne_LargeGivesNull()
    {
        Random.InitState(1);
        var pool = ExplosionPool(1, 1);
        // Every pooled explosion is busy.
        foreach (var e in pool.SmallShipExplosions.Concat(pool.LargeShipExplosions)) e.SetActive(true);

        var picked = new HashSet<GameObject>();
        for (int i = 0; i < 40; i++) picked.Add(pool.GetPooledRandomSmallExplosionInstance(pool.SmallShipExplosions));
        // The small lookup still hands back a busy one: over 40 seeded picks, both small
        // explosions come back.
        Assert.Equal(2, picked.Count);
        // The large lookup gives null while all are busy, and the freed one once it is inactive.
        Assert.Null(pool.GetPooledLargeExplosionInstance(pool.LargeShipExplosions));

        pool.LargeShipExplosions[0].SetActive(false);
        Assert.Same(pool.LargeShipExplosions[0], pool.GetPooledLargeExplosionInstance(pool.LargeShipExplosions));
    }

    [Fact]
    public void J24_DecalsAndImpactsLiveTheirLifeTime()
    {
        DecalDestroyer decal = null;
        DecalLifeTime pooled = null;
        Transform holder = null;
        EngineLoop.Build(() =>
        {
            decal = Make<DecalDestroyer>("Decal");
            decal.lifeTime = 0.2f;
            holder = new GameObject("Holder").transform;
            pooled = Make<DecalLifeTime>("PooledDecal");
            pooled.ParentHolder = holder;
            pooled.transform.SetParent(new GameObject("Hull").transform);
        });
        // 0.3 s covers the decal's 0.2 s lifetime.
        EngineLoop.Run(0.3f);
        // Compared with == null, so a destroyed object counts as null.
        Assert.True(decal == null);
        Assert.False(pooled.gameObject.activeSelf);
        // The pooled decal is hidden and moved back under its holder instead of being destroyed.
        Assert.Same(holder, pooled.transform.parent);

        pooled.gameObject.SetActive(true);
        // Enabled again, its lifetime starts over: still active after four frames, hidden after
        // six.
        Frames(4);
        Assert.True(pooled.gameObject.activeSelf);
        Frames(2);
        Assert.False(pooled.gameObject.activeSelf);
    }

    [Fact]
    public void J24_ExplosionSoundsPlayOnceAtTheirTime_AndAgainWhenReused()
    {
        ParticleEffectAudioController fx = null;
        EngineLoop.Build(() =>
        {
            fx = Make<ParticleEffectAudioController>("Explosion");
            fx.gameObject.AddComponent<ParticleSystem>();
            fx.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            fx.Explosions.Add(AudioClip.Create("Boom", 4410, 1, 44100, false));
            // The only clip is due 0.1 s after the effect starts.
            fx.AudioClipStartTime.Add(0.1f);
            fx.AudioPlayed.Add(false);
        });
        var audio = fx.GetComponent<AudioSource>();
        Frames(3);
        Assert.False(audio.isPlaying);
        Frames(5);
        // Not playing after three frames, playing after eight.
        Assert.True(fx.AudioPlayed[0] && audio.isPlaying);

        fx.gameObject.SetActive(false);
        fx.gameObject.SetActive(true);
        // Enabling the effect again resets the played flag, so a reused effect plays its sound
        // again.
        Assert.False(fx.AudioPlayed[0]);
        Frames(8);
        Assert.True(fx.AudioPlayed[0]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J24_DisablingAShipTurnsOffItsEffects_AndTheBoxBecomesATriggerAfter2s()
    {
        DeactivateOnDeath ship = null;
        GameObject trail = null;
        BoxCollider box = null;
        EngineLoop.Build(() =>
        {
            trail = new GameObject("Trail");
            ship = Make<DeactivateOnDeath>("Ship");
            ship.ToDeactivateOnDeath = new[] { trail };
            box = ship.gameObject.AddComponent<BoxCollider>();
            ship.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
            ship.gameObject.AddComponent<BoxToMeshCollider>();
        });
        // 2.1 s runs past the 2 s delay.
        EngineLoop.Run(2.1f);
        var mesh = ship.GetComponent<MeshCollider>();
        Assert.True(mesh.convex);
        Assert.Same(ship.GetComponent<MeshFilter>().mesh, mesh.sharedMesh);
        // Cleared by hand; one frame later the box is a trigger again.
        box.isTrigger = false;
        Frames(1);
        Assert.True(box.isTrigger);

        ship.gameObject.SetActive(false);
        // Switching off the ship also switches off each object listed in ToDeactivateOnDeath.
        Assert.False(trail.activeSelf);
    }

    [Fact]
    public void J24_LaserImpactLightFollowsItsParticleCount_AndTheSUEffectsRemoveThemselvesOnTime()
    {
        SU_LaserImpact impact = null, unlit = null;
        SU_Explosion explosion = null;
        Light light = null;
        EngineLoop.Build(() =>
        {
            impact = Make<SU_LaserImpact>("LaserImpact");
            var ps = impact.gameObject.AddComponent<ParticleSystem>();
            var emission = ps.emission;
            emission.rateOverTime = 50f;
            light = new GameObject("Light").AddComponent<Light>();
            light.transform.SetParent(impact.transform, false);
            unlit = Make<SU_LaserImpact>("UnlitImpact");
            unlit.gameObject.AddComponent<ParticleSystem>();
            explosion = Make<SU_Explosion>("Explosion");
            explosion.destroyAfterSeconds = 2f;
        });
        // The light is placed 5 units above the impact as soon as it is built.
        Assert.Equal(new Vector3(0f, 5f, 0f), light.transform.localPosition);
        EngineLoop.Run(0.5f);
        // At 50 particles a second, about 25 have been emitted by 0.5 s, and the intensity is
        // about 0.5.
        Assert.InRange(light.intensity, 0.45f, 0.55f);
        EngineLoop.Run(0.52f);
        // Both impacts, with a light and without one, are destroyed by about 1.02 s; the
        // explosion, set to 2 s, is still there.
        Assert.True(impact == null && unlit == null);
        Assert.True(explosion != null);
        EngineLoop.Run(1f);
        // Gone after about 2.02 s.
        Assert.True(explosion == null);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
