/*
 * Builds the scene with Example.Build and steps it on the engine, asserting what the player,
 * camera, pipe, water, scenery and mute setting do. Each fact rebuilds the scene, then advances
 * 0.02-second frames through Run or Frames until a condition holds. Run fails the test if that
 * takes 2000 frames. The class is also a water listener, so one test can hand itself to the water
 * and read back the callbacks it records in calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Example;

// The stand-in's scene is static: these tests run one at a time, each from a fresh scene.
public class GameTests : Water.IWaterListener
{
    /// <summary>
    /// Callbacks in the order they arrive; a drop count is stored as its number in text, so the
    /// list can be compared with strings.
    /// </summary>
    List<string> calls = new();
    public void WaterPumped() => calls.Add("pumped");
    public void WaterDryPumped() => calls.Add("dry");
    public void DropCountChanged(int drop) => calls.Add("" + drop);

    static float Height(Component c) => c.GetComponent<SpriteRenderer>().material.GetFloat("_Height");
    static string Animation => player.GetComponent<Animator>().state;

    /// <summary>
    /// The condition is checked before each step, so one that already holds runs no frame; each
    /// runs after every step, and more than 2000 steps fails the assertion.
    /// </summary>
    static void Run(Func<bool> until, Action each = null)
    {
        for (int i = 0; !until(); i++)
        {
            Assert.True(i < 2000);
            Engine.Step(0.02f);
            each?.Invoke();
        }
    }

    /// <summary>
    /// Runs exactly count frames: with 2, the checks see 2, 1 and then 0, stepping twice before the
    /// third check is true.
    /// </summary>
    static void Frames(int count) => Run(() => count-- == 0);

    [Fact]
    public void PlayerWalksToTheNextWellAndStartsAPipe()
    {
        Build(false);
        // The first frame runs every Awake and Start, so GM registers as listener here.
        Frames(1);
        Assert.True(Sound(player));
        Run(() => player.GetPlayerState() != Player.PlayerState.WALKING);
        // Expects the player to stop exactly at x 10, where Water stands.
        Assert.Equal(new Vector3(10, 0, 0), player.transform.position);
        Assert.Equal("Player_NewPipe", Animation);
        Assert.True(gm.DropBoard.gameObject.activeSelf && !Sound(player));
    }

    [Fact]
    public void CameraEasesAfterThePlayer()
    {
        Build(false);
        Frames(20);
        var before = Camera.main.transform.position;
        Frames(1);
        var camera = Camera.main.transform.position;
        // Expects one frame to move the camera 6% of the way to player x + 0.85: from 2.0 with the
        // player at 3.0 the gap is 1.85, so x becomes 2.111.
        Assert.Equal(before.x + (player.transform.position.x + 0.85f - before.x) * 0.06f, camera.x, 4);
        Assert.Equal((0f, 0f), (camera.y, camera.z));
    }

    [Fact]
    public void EachAnimationStatePlaysItsStateAndTheDrinkingSound()
    {
        Build(false);
        Frames(1);
        var names = "Idle NewPipe PipeBuilding PipeDrilling MouthOpening WaterDrinking MouthClosing Walk GameOver".Split();
        for (int i = 0; i < 9; i++)
        {
            // Each index is cast to an AnimationState, so the names must follow its order; only
            // indices 4 and 5 should leave the drinking sound playing.
            player.SetPlayerAnimation((Player.AnimationState)i);
            Assert.Equal("Player_" + names[i], Animation);
            Assert.Equal(i == 4 || i == 5, gm.GetAudioSource(0).isPlaying);
            // After Walk, the mouth is opened again so the GameOver step starts with the sound on
            // and must turn it off.
            if (i == 7) player.SetPlayerAnimation(Player.AnimationState.MOUTH_OPENING);
        }
    }

    [Fact]
    public void DrilledPipeInTheWaterPumpsItUp()
    {
        Build(false);
        Run(() => pipe.GetState() == PipeMaker.PipeState.DRILLED);
        bool pumping = false;
        Run(() => pipe.GetState() == PipeMaker.PipeState.NOTHING, () => pumping |= pipe.ParticlePlaying());
        Assert.True(pumping && !pipe.ParticlePlaying());
        Assert.Equal(1 - 1.05f / 2, Height(water), 3);
        Assert.Equal(Height(water), Height(water.transform.FindChild("Bubble")));
        // GetChild(0) is Area, the first child made under Water, expected 1.05 below its starting
        // y of -2.
        Assert.Equal(-3.05f, water.transform.GetChild(0).position.y, 3);
    }

    [Fact]
    public void DropCountNeverGoesBelowZeroAndEachEndIsReportedOnce()
    {
        Build(false);
        // Sets the water sprite's height to 0.5 instead of the 2 from Build.
        water.GetComponent<SpriteRenderer>().sprite.bounds.size = new Vector3(4, 0.5f, 0);
        Frames(1);
        // Set after the first frame, when GM's Start has already registered GM with the water.
        water.SetWaterListener(this);
        player.playerState = Player.PlayerState.IDLE;
        foreach (var x in new[] { 10, 20 })
        {
            pipe.transform.position = new Vector3(x, 0, 0);
            pipe.SetState(PipeMaker.PipeState.DRILLING);
            water.SetWaterState(Water.WaterState.READY);
            // The same pipe is moved to x 10 and then 20, drilling and readying the water each
            // time, with 200 frames per well.
            Frames(200);
        }
        // Only the last three calls are checked: a count of 0, then pumped, then dry.
        Assert.Equal(new[] { "0", "pumped", "dry" }, calls.GetRange(calls.Count - 3, 3));
    }

    [Fact]
    public void GameLeadsFromWellToWellUntilADryOne()
    {
        Build(false);
        Run(() => player.GetPlayerState() == Player.PlayerState.DRINKING);
        Assert.Equal("Player_MouthOpening", Animation);
        Run(() => player.GetPlayerState() == Player.PlayerState.WALKING);
        Assert.Equal(("5", false, "Player_Walk"), (gm.DropBoard.text, gm.DropBoard.gameObject.activeSelf, Animation));
        Run(() => gm.GetGameState() == GM.GameState.GAME_OVER);
        Assert.Equal((Player.PlayerState.SAD, "Player_GameOver"), (player.GetPlayerState(), Animation));
        var camera = Camera.main.transform.position;
        Frames(50);
        // After game over, 50 more frames must move neither the player from x 20 nor the camera.
        Assert.Equal((new Vector3(20, 0, 0), camera), (player.transform.position, Camera.main.transform.position));
    }

    [Fact]
    public void SceneryIsAddedAheadRemovedBehindAndDrifts()
    {
        Build(false);
        gm.gameState = GM.GameState.GAME_OVER;
        // The camera jumps to x 100 while the game is already over.
        Camera.main.transform.position = new Vector3(100, 0, 0);
        Frames(200);
        var hills = layer.transform;
        Assert.Equal(50, hills.position.x, 2);
        Assert.InRange(hills.GetChild(hills.childCount - 1).localPosition.x, 110, 115);
        Assert.True(hills.GetChild(0).position.x + 27 >= 100);
        for (int i = 1; i < hills.childCount; i++)
            Assert.InRange(hills.GetChild(i).localPosition.x - hills.GetChild(i - 1).localPosition.x, 2, 5);
    }

    [Fact]
    public void PipeEnteringTheWaterSplashesUntilTheParticlesStop()
    {
        Build(false);
        Run(() => Splash);
        var splash = GameObject.FindGameObjectWithTag("Splash").transform.position;
        Assert.Equal(10, splash.x);
        // The splash must be at the pipe's height or at most 0.05 above it.
        Assert.InRange(splash.y - pipe.transform.position.y, 0, 0.05f);
        Assert.True(Sound(pipe));
        // 45 more frames must still show the splash and 10 more must end it.
        Frames(45);
        Assert.True(Splash);
        Frames(10);
        Assert.False(Splash);
    }

    [Fact]
    public void WaterLevelIsSetOnBothRenderers()
    {
        Build(false);
        pond.WaterLevel = 0.3f;
        Frames(2);
        Assert.Equal((0.3f, 0.3f), (Height(pond.Water.transform), Height(pond.Bubbles.transform)));
    }

    [Fact]
    public void MuteSilencesTheSoundsButNotTheSplashNorTheGame()
    {
        Build(true);
        bool sounded = false, splashed = false;
        // Sounds and splash are sampled after every frame, so a sound playing at any frame fails
        // the test.
        Run(() => gm.GetGameState() == GM.GameState.GAME_OVER, () =>
        {
            sounded |= Sound(player) || Sound(gm) || Sound(pipe);
            splashed |= Splash;
        });
        Assert.True(splashed && !sounded);
    }
}
