/*
 * Checks effect behaviour in running scenes: an explosion that spawns pushed debris and plays a
 * sound, a fading blast light, ragdoll cleanup, a key-driven wheel that writes a motion amount
 * into its own material, and a per-shader material cache. Each test loads a scene, spawns or
 * fetches objects, waits with Play.Wait and asserts on transforms, physics, audio, material values
 * and logged errors. The static helpers keep no state of their own, and Errors only reads
 * Debug.logs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// Places the prefab returned by Play.Find at the given point with identity rotation, so debris
    /// offsets can be measured from that point.
    /// </summary>
    static GameObject Spawn(string prefab, Vector3 at) { return UnityEngine.Object.Instantiate(Play.Find(prefab), at, Quaternion.identity); }
    /// <summary>
    /// Matches exact names only; Instantiate appends "(Clone)", so spawned pieces are counted under
    /// names such as "Debris(Clone)" or "Rock(Clone)".
    /// </summary>
    static GameObject[] Named(string name) { return Engine.AllObjects().Where(g => g.name == name).ToArray(); }
    /// <summary>
    /// True if any logged line begins with "Error"; tests end with Assert.False(Errors()) to show
    /// that a missing prefab, light or renderer was tolerated.
    /// </summary>
    static bool Errors() { return Debug.logs.Any(l => l.StartsWith("Error")); }
    /// <summary>
    /// Resolved once, so every GetFloat reads the same "_MotionAmount" property the wheel writes.
    /// </summary>
    static readonly int Motion = Shader.PropertyToID("_MotionAmount");

    [Fact]
    public void TankWreckExplodesWithASoundAndPushedDebrisThatVanishesAfterItsLifetime()
    {
        Play.Load("Gameplay");
        var at = new Vector3(10, 0, 20);
        Spawn("TankWreck", at);
        Play.Wait(Play.Frame);
        Assert.Equal("explosion", AudioSource.lastClipAtPoint.name);
        Assert.Equal(at, AudioSource.lastPointPlayed);
        var debris = Named("Debris(Clone)");
        Assert.Equal(5, debris.Length);
        foreach (GameObject d in debris)
        {
            Vector3 v = d.GetComponent<Rigidbody>().velocity;
            // Removes one frame of travel and the spawn point, leaving the offset each piece
            // started at; the bounds are -1 to 0.9 on x and z and -1 to 1.9 on y, each widened by
            // 0.001 for float error.
            Vector3 spawned = d.transform.position - v * Play.Frame - at;
            Assert.InRange(spawned.x, -1.001f, 0.901f);
            Assert.InRange(spawned.y, -1.001f, 1.901f);
            Assert.InRange(spawned.z, -1.001f, 0.901f);
            Assert.Equal(new Vector3(2, 2, 2), d.transform.localScale);
            Assert.InRange(Math.Abs(v.x), 0f, 200 * Play.Frame);
            Assert.InRange(Math.Abs(v.z), 0f, 200 * Play.Frame);
        }
        // At least one piece must move sideways, so an all-zero push fails.
        Assert.Contains(debris, d => d.GetComponent<Rigidbody>().velocity.x != 0);
        // Five pieces still exist at 1.9 seconds and none at 2.1, so the lifetime ends between the
        // two.
        Play.Wait(1.9f);
        Assert.Equal(5, Named("Debris(Clone)").Length);
        Play.Wait(0.2f);
        Assert.Empty(Named("Debris(Clone)"));
    }

    [Fact]
    public void RandomScaleSizesDebrisFromOneToBelowScale()
    {
        Play.Load("Gameplay");
        var boom = Spawn("TankWreck", Vector3.zero).GetComponent<ExplosionObject>();
        boom.Num = 20;
        boom.Scale = 5;
        boom.RandomScale = true;
        Play.Wait(Play.Frame);
        var sizes = Named("Debris(Clone)").Select(d => d.transform.localScale).ToList();
        Assert.Equal(20, sizes.Count);
        Assert.All(sizes, s => Assert.Equal(new Vector3(s.x, s.x, s.x), s));
        // With Scale 5 and 20 pieces, every whole size from 1 to 4 appears and 5 never does, and
        // each piece is scaled evenly on all axes.
        Assert.Equal(new[] { 1f, 2f, 3f, 4f }, sizes.Select(s => s.x).Distinct().OrderBy(x => x));
    }

    [Fact]
    public void ScaleZeroKeepsThePrefabScaleAndWithoutPrefabOrSoundsNothingHappens()
    {
        Play.Load("Gameplay");
        var rock = new GameObject("Rock");
        rock.transform.localScale = new Vector3(3, 3, 3);
        var plain = Spawn("TankWreck", Vector3.zero).GetComponent<ExplosionObject>();
        plain.Prefab = rock;
        // Scale 0 must leave the Rock's 3,3,3 scale untouched on its five clones.
        plain.Scale = 0;
        var silent = Spawn("TankWreck", new Vector3(7, 0, 7)).GetComponent<ExplosionObject>();
        // A wreck with no prefab and no clips spawns nothing, plays nothing at (7,0,7) and logs no
        // error.
        silent.Prefab = null;
        silent.Sounds = new AudioClip[0];
        Play.Wait(Play.Frame);
        Assert.Equal(5, Named("Rock(Clone)").Length);
        Assert.All(Named("Rock(Clone)"), r => Assert.Equal(new Vector3(3, 3, 3), r.transform.localScale));
        Assert.Empty(Named("Debris(Clone)"));
        Assert.NotEqual(new Vector3(7, 0, 7), AudioSource.lastPointPlayed);
        Assert.False(Errors());
    }

    [Fact]
    public void BlastLightFadesFromEightToZeroInFourSecondsAndALampWithoutLightIsLeftAlone()
    {
        Play.Load("Gameplay");
        var light = Spawn("TankWreck", Vector3.zero).GetComponentInChildren<Light>();
        // Intensity is 4 after two seconds and 0 after four, which fits a drop of 2 per second
        // from 8.
        Play.Wait(2);
        Assert.Equal(4f, light.intensity, 2);
        Play.Wait(2);
        Assert.Equal(0f, light.intensity, 2);
        // A FlashLight on an object with no Light must run for a second without logging an error.
        new GameObject("Lamp").AddComponent<FlashLight>();
        Play.Wait(1);
        Assert.False(Errors());
    }

    [Fact]
    public void RagdollLosesItsColliderAfterOneSecondAndIsGoneAfterFiveOnlyWhenDestroySet()
    {
        Play.Load("Gameplay");
        var kept = Spawn("SoldierRagdoll", Vector3.zero);
        kept.GetComponent<KS_RagdollControl>().destroy = false;
        var ragdoll = Spawn("SoldierRagdoll", new Vector3(5, 0, 0));
        // The collider is still there at 0.9 seconds and gone at 1.1 for both ragdolls, while the
        // rigidbodies remain.
        Play.Wait(0.9f);
        Assert.NotNull(ragdoll.GetComponent<BoxCollider>());
        Play.Wait(0.2f);
        Assert.Null(ragdoll.GetComponent<BoxCollider>());
        Assert.Null(kept.GetComponent<BoxCollider>());
        Assert.True(ragdoll && ragdoll.GetComponentInChildren<Rigidbody>());
        // At 4.9 seconds the ragdoll still exists and at 5.1 it is destroyed; the one with destroy
        // set to false survives.
        Play.Wait(3.8f);
        Assert.True(ragdoll);
        Play.Wait(0.2f);
        Assert.False(ragdoll);
        Assert.True(kept);
    }

    [Fact]
    public void ArrowKeysSpinTheWheelAndDriveItsOwnMaterialsClampedMotionAmount()
    {
        Play.Load("Wheel");
        var body = Play.Get<Rigidbody>("Wheel");
        var material = Play.Get<Renderer>("Wheel").material;
        // The "(Instance)" suffix shows that Renderer.material returned a per-renderer copy, so
        // the shared Wheel material is not written.
        Assert.Equal("Wheel (Instance)", material.name);
        Input.SetKey(KeyCode.UpArrow, true);
        Play.Wait(1);
        // After one second of Up the spin is -20 and the motion amount 0.2, a ratio of -0.01; the
        // next second pushes the amount to its 0.25 clamp.
        Assert.Equal(-20f, body.angularVelocity.x, 1);
        Assert.Equal(0.2f, material.GetFloat(Motion), 2);
        Play.Wait(1);
        Assert.Equal(0.25f, material.GetFloat(Motion));
        Input.SetKey(KeyCode.UpArrow, false);
        Input.SetKey(KeyCode.DownArrow, true);
        Play.Wait(8);
        // Eight seconds of Down reverse the spin to 100 and take the motion amount to the -0.25
        // clamp.
        Assert.Equal(100f, body.angularVelocity.x, 2);
        Assert.Equal(-0.25f, material.GetFloat(Motion));
    }

    [Fact]
    public void WheelWithoutRendererOnlySpins()
    {
        Play.Load("Wheel");
        var material = Play.Get<Renderer>("Wheel").material;
        // With motionVectorRenderer null, the wheel still reaches 20 after one second of Down
        // while the material stays at 0.
        Play.Get<ExampleWheelController>("Wheel").motionVectorRenderer = null;
        Input.SetKey(KeyCode.DownArrow, true);
        Play.Wait(1);
        Assert.Equal(20f, Play.Get<Rigidbody>("Wheel").angularVelocity.x, 1);
        Assert.Equal(0f, material.GetFloat(Motion));
        Assert.False(Errors());
    }

    [Fact]
    public void MaterialFactoryKeepsOneNamedMaterialPerShaderAndDisposeDestroysThem()
    {
        Play.Load("Wheel");
        Shader.Register("Hidden/Post FX/Bloom");
        Shader.Register("Hidden/Post FX/Uber");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        var uber = factory.Get("Hidden/Post FX/Uber");
        // The name is "PostFX - " plus the last path segment, e.g. "Hidden/Post FX/Bloom" gives
        // "PostFX - Bloom"; DontSave keeps the material out of saved scenes.
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Same(Shader.Find("Hidden/Post FX/Bloom"), bloom.shader);
        // A second Get for the same shader returns the cached material, and a different shader
        // gets its own.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.NotSame(bloom, uber);
        // An unregistered shader throws ArgumentException, and the message names that shader.
        var e = Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        Assert.Contains("Hidden/Post FX/Missing", e.Message);
        factory.Dispose();
        // Destroyed objects only compare as false once the frame has ended, hence the wait.
        Play.Wait(Play.Frame);
        Assert.False(bloom || uber);
        // After Dispose the cache holds nothing, so Get builds a new material rather than
        // returning the destroyed one.
        var fresh = factory.Get("Hidden/Post FX/Bloom");
        Assert.True(fresh);
        Assert.NotSame(bloom, fresh);
    }
}
