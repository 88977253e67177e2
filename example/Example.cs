// The host's part: builds the scene from the game's classes, runs frames on the Unity stand-in and
// prints what happens. With the argument "muted" the mute setting is saved first.
using UnityEngine;

public static class Example
{
    public static Player player;
    public static GM gm;
    public static PipeMaker pipe;
    public static Water water;
    public static SceneBuilder layer;
    public static WaterLevelController pond;

    /// <summary>
    /// Parents the object before setting its position, so x and y are world coordinates: Area, made
    /// at (10, -2) under Water at (10, -2), gets local position (0, 0).
    /// </summary>
    static T Make<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component, new()
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent);
        o.transform.position = new Vector3(x, y, 0);
        return o.AddComponent<T>();
    }

    /// <summary>
    /// Engine.Reset empties the object list, so each call starts a fresh scene. The mute flag is
    /// saved before the first Engine.Step runs any Awake or Start.
    /// </summary>
    public static void Build(bool muted)
    {
        Engine.Reset();
        PlayerPrefs.SetInt("Muted", muted ? 1 : 0);
        // Tagged MainCamera so Camera.main finds it; it starts 0.85 ahead of the player, the
        // offset the camera test uses.
        Make<Camera>("Camera", 0.85f).gameObject.tag = "MainCamera";
        player = Make<Player>("Player");
        player.gameObject.AddComponent<Animator>();
        player.gameObject.AddComponent<AudioSource>();
        player.playerState = Player.PlayerState.WALKING;

        // Kept inactive, so its components get no frames and FindGameObjectWithTag skips it;
        // Splash below is true only for an active object tagged Splash.
        var splash = new GameObject("Splash") { tag = "Splash", activeSelf = false };
        splash.AddComponent<ParticleSystem>().loop = false;
        splash.AddComponent<WaterEffectDeleter>();
        pipe = Make<PipeMaker>("Pipe");
        pipe.gameObject.tag = "Pipe";
        pipe.gameObject.AddComponent<ParticleSystem>().playOnAwake = false;
        pipe.gameObject.AddComponent<AudioSource>();
        // This collider is no trigger, so its pair with Area counts only because Area is one. With
        // Area's box centred at y -3 and 2 high, this 0.2 box overlaps once the pipe's y is -1.9
        // or lower.
        pipe.gameObject.AddComponent<Collider2D>().size = new Vector2(0.2f, 0.2f);
        pipe.gameObject.AddComponent<WaterSound>().WaterSplashEffect = splash;

        // The water under the first well; the top of its "Area", a trigger in layer 4, is at y -2.
        water = Make<Water>("Water", 10, -2);
        var sprite = water.gameObject.AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite { bounds = new Bounds(new Vector3(4, 2, 0)) };
        sprite.material.SetFloat("_Height", 1);
        // 1 << 4 is 16, the mask bit for layer 4, which Area is put on below.
        water.WaterLayer = new LayerMask(1 << 4);
        water.WaterDrops = 10;
        var area = Make<Collider2D>("Area", 10, -2, water.transform);
        area.gameObject.layer = 4;
        area.isTrigger = true;
        area.offset = new Vector2(0, -1);
        area.size = new Vector2(4, 2);
        Make<SpriteRenderer>("Bubble", 10, -2, water.transform).material.SetFloat("_Height", 1);

        gm = Make<GM>("GM");
        gm.player = player;
        gm.water = water;
        gm.AudioSources = new[] { gm.gameObject.AddComponent<AudioSource>() };
        gm.DropBoard = Make<TextMesh>("DropBoard");
        gm.DropBoard.gameObject.SetActive(false);

        layer = Make<SceneBuilder>("Layer");
        // Layer starts with one Hill child; LayerObject is a separate, inactive Hill.
        new GameObject("Hill").transform.SetParent(layer.transform);
        layer.LayerObject = new GameObject("Hill") { activeSelf = false };
        layer.Width = 2;
        layer.MaxGap = 3;
        layer.Follow = 50;

        pond = Make<WaterLevelController>("Pond");
        pond.Water = Make<SpriteRenderer>("PondWater").gameObject;
        pond.Bubbles = Make<SpriteRenderer>("PondBubbles").gameObject;
    }

    /// <summary>
    /// Each component passed here has an AudioSource added in Build; without one this would throw.
    /// </summary>
    public static bool Sound(Component c) => c.GetComponent<AudioSource>().isPlaying;
    public static bool Splash => GameObject.FindGameObjectWithTag("Splash");

    static void Main(string[] args)
    {
        Build(args.Length > 0 && args[0] == "muted");
        var last = "";
        // At most 2999 frames of 0.02 s, so frame / 50 is the time in seconds; the loop stops
        // early on game over.
        for (int frame = 1; frame < 3000 && gm.GetGameState() != GM.GameState.GAME_OVER; frame++)
        {
            Engine.Step(0.02f);
            var now = $"{gm.GetGameState()} {player.GetPlayerState()} {player.GetComponent<Animator>().state}, pipe {pipe.GetState()}, drops " +
                $"{(gm.DropBoard.gameObject.activeSelf ? gm.DropBoard.text : "-")}, splash {Splash}, sounds {Sound(player)} {Sound(gm)} {Sound(pipe)}";
            // Positions are not part of now, so a line is printed only when a state, animation,
            // drop count, splash or sound changes.
            if (now != last)
                System.Console.WriteLine($"{frame / 50f:0.00}s x {player.transform.position.x:0.00} camera {Camera.main.transform.position.x:0.00} " +
                    $"pipe y {pipe.transform.position.y:0.00} hills {layer.transform.childCount}: {now}");
            last = now;
        }
    }
}
