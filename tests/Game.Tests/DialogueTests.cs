/*
 * Tests DialogueSetHolder, a trigger that starts a flowchart block when the player's ship enters
 * it. The builder makes the tagged flowchart, an AudioManager with combat snapshots and the main
 * camera's audio source. A trigger sphere sits at the origin, and ships with colliders and
 * rigidbodies are placed near it or on it. Only a ship tagged Player counts. On entry the trigger
 * stops running dialogue, runs its block, plays its sound on the camera if one is set, and
 * disables itself so it fires just once.
 */
using Fungus;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class DialogueTests : GameTest
{
    Flowchart flowchart;
    AudioSource cameraAudio;

    // The level: its flowchart (tag FlowChart), the AudioManager and the main camera's audio source.
    void Level()
    {
        EngineLoop.Build(() =>
        {
            flowchart = Make<Flowchart>("FlowChart");
            flowchart.tag = "FlowChart";
            var audio = Make<AudioManager>();
            audio.BGMusicAudioSource = audio.gameObject.AddComponent<AudioSource>();
            // Both snapshots use the same mixer.
            var mixer = new AudioMixer();
            audio.InCombat = new AudioMixerSnapshot(mixer);
            audio.OutOfCombat = new AudioMixerSnapshot(mixer);
            var cam = Make<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cameraAudio = cam.gameObject.AddComponent<AudioSource>();
        });
    }

    static DialogueSetHolder Trigger(string block, AudioClip sfx)
    {
        DialogueSetHolder holder = null;
        EngineLoop.Build(() =>
        {
            holder = Make<DialogueSetHolder>("Dialogue");
            holder.FlowChartBlockName = block;
            holder.SFXToPlay = sfx;
            // A default-sized sphere, so a ship 5 units away is outside it and a ship at the
            // origin is inside.
            holder.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        });
        return holder;
    }

    static GameObject Ship(string tag, Vector3 at)
    {
        GameObject ship = null;
        EngineLoop.Build(() =>
        {
            ship = new GameObject(tag);
            ship.tag = tag;
            ship.transform.position = at;
            ship.AddComponent<SphereCollider>();
            ship.AddComponent<Rigidbody>().useGravity = false;
        });
        return ship;
    }

    [Fact]
    public void J25_PlayerEnteringStopsDialogueRunsTheBlockPlaysTheSoundAndFiresOnce()
    {
        Level();
        var holder = Trigger("MeetCommander", AudioClip.Create("Radio", 44100, 1, 44100, false));
        // The player starts at z 5, clear of the trigger, so the first two frames run nothing.
        var player = Ship("Player", new Vector3(0, 0, 5));
        Frames(2);
        Assert.Empty(flowchart.ExecutedBlocks);

        player.transform.position = Vector3.zero;
        Frames(1);
        Assert.Equal(new[] { "MeetCommander" }, flowchart.ExecutedBlocks);
        // Running dialogue was stopped exactly once when the block started.
        Assert.Equal(1, flowchart.StopAllBlocksCount);
        Assert.True(cameraAudio.isPlaying);
        Assert.False(holder.GetComponent<Collider>().enabled);
        Assert.False(holder.gameObject.activeSelf);

        // Leaving and entering again does nothing, because the holder is now inactive.
        player.transform.position = new Vector3(0, 0, 5);
        Frames(1);
        player.transform.position = Vector3.zero;
        Frames(1);
        Assert.Single(flowchart.ExecutedBlocks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J25_OtherShipsAreIgnored_AndNoSoundIsNeeded()
    {
        Level();
        var holder = Trigger("Ambush", null);
        Ship("Enemy", Vector3.zero);
        Frames(2);
        Assert.Empty(flowchart.ExecutedBlocks);
        Assert.True(holder.gameObject.activeSelf);

        Ship("Player", Vector3.zero);
        Frames(1);
        Assert.Equal(new[] { "Ambush" }, flowchart.ExecutedBlocks);
        // With no sound set, the camera stays silent and nothing throws.
        Assert.False(cameraAudio.isPlaying);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
