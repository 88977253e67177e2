/*
 * Listens to both the player and the water and turns their reports into the next step of a
 * well-to-well cycle. Awake stores the instance in self and Start registers it with player and
 * water, so both must be assigned before the first frame. When the player reports IDLE, the object
 * tagged Pipe moves to the player's x at ground level and starts drilling, the water is readied
 * and the player set drilling. Drop count changes start drinking, a pumped well sends the player
 * WellGap further, and a dry one ends the game.
 */
using UnityEngine;

/// <summary>
/// Holds the game state and shared sounds, and leads the player from well to well.
/// </summary>
public class GM : MonoBehaviour, Player.IPlayerListener, Water.IWaterListener
{
    public enum GameState
    {
        TUTORIAL,
        GAME,
        GAME_OVER
    }

    public static GM self;
    public GameState gameState = GameState.GAME;
    public Player player;
    public Water water;
    public TextMesh DropBoard;
    public AudioSource[] AudioSources;
    public float WellGap = 10;

    void Awake()
    {
        self = this;
    }

    void Start()
    {
        player.SetPlayerListener(this);
        water.SetWaterListener(this);
    }

    public GameState GetGameState()
    {
        return gameState;
    }

    /// <summary>
    /// Throws for an index outside AudioSources.
    /// </summary>
    public AudioSource GetAudioSource(int index)
    {
        return AudioSources[index];
    }

    public void ShowDropBoard()
    {
        DropBoard.gameObject.SetActive(true);
        DropBoard.text = water.GetWaterDrops().ToString();
    }

    public void PlayerStateChange(Player.PlayerState state)
    {
        // Arrived at a well: the pipe is set on the ground at the player and drilled down.
        if (state == Player.PlayerState.IDLE)
        {
            GameObject pipe = GameObject.FindGameObjectWithTag("Pipe");
            pipe.transform.position = new Vector3(player.transform.position.x, 0, 0);
            pipe.GetComponent<PipeMaker>().SetState(PipeMaker.PipeState.DRILLING);
            water.SetWaterState(Water.WaterState.READY);
            player.SetPlayerState(Player.PlayerState.DRILLING);
        }
    }

    public void DropCountChanged(int drop)
    {
        DropBoard.text = drop.ToString();
        // Only the first drop change at a well switches to drinking and opens the mouth; later
        // ones just update the board.
        if (player.GetPlayerState() != Player.PlayerState.DRINKING)
        {
            player.SetPlayerState(Player.PlayerState.DRINKING);
            player.SetPlayerAnimation(Player.AnimationState.MOUTH_OPENING);
        }
    }

    public void WaterPumped()
    {
        player.SetPlayerAnimation(Player.AnimationState.MOUTH_CLOSING);
        DropBoard.gameObject.SetActive(false);
        // With the player at x 10 and WellGap 10, the next target is 20.
        player.SetNextPosX(player.transform.position.x + WellGap);
        player.SetPlayerState(Player.PlayerState.WALKING);
        player.SetPlayerAnimation(Player.AnimationState.WALKINK);
    }

    public void WaterDryPumped()
    {
        gameState = GameState.GAME_OVER;
        player.SetPlayerState(Player.PlayerState.SAD);
        player.SetPlayerAnimation(Player.AnimationState.GAME_OVER);
    }
}
