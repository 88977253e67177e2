/*
 * Walks the player right toward a target x, then snaps to it, goes idle and starts the new-pipe
 * animation. The main camera eases after the player every frame. Each AnimationState maps to one
 * Animator clip, and some also start or stop GM.self's first audio source. Callers set the target
 * with SetNextPosX and then make the state WALKING. ChangeState tells the single registered
 * listener, but SetPlayerState does not. Nothing moves, and the camera does not follow, unless
 * GM.self reports GAME or TUTORIAL.
 */
using UnityEngine;

public class Player : MonoBehaviour 
{
    public enum AnimationState
    {
		IDLE,
		NEW_PIPE,
		PIPE_BUILDING,
		DRILLING,
        MOUTH_OPENING,
        DRINKING,
		MOUTH_CLOSING,
        WALKINK,
        GAME_OVER
	}
	
    public interface IPlayerListener
    {
        void PlayerStateChange(Player.PlayerState state);
    }

    public enum PlayerState
	{
        IDLE,
        WALKING,
        BUILDING,
        DRILLING,
        DRINKING,
        SAD
    }
    public PlayerState playerState;

    private IPlayerListener listener;
	private Animator animator ;
	private float WalkSpeed=4.5f;
	private float NextPosX=10;
    
    void Start()
    {
		animator=GetComponent<Animator>();
    }

    void Update () 
    {
        if (GM.self.GetGameState() != GM.GameState.GAME && GM.self.GetGameState() != GM.GameState.TUTORIAL)
        {
            return;
        }
        if (playerState == PlayerState.WALKING)
        {
            // The footstep sound is only restarted while walking and unmuted. It is stopped on
            // arrival whatever the mute setting.
            if (!DB.IsMuted() && !GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
            // A large frame step can carry the player past NextPosX. The difference then turns
            // negative, so the else branch snaps it back.
            if ((NextPosX - transform.position.x) > 0.1f)
            {
                transform.position +=Vector3.right * WalkSpeed * Time.deltaTime;
            }else
            {
                // This also resets y and z to 0, not only x.
                transform.position=new Vector3(NextPosX,0,0);
				ChangeState(PlayerState.IDLE);
				// NEW_PIPE also calls GM.self.ShowDropBoard() inside SetPlayerAnimation.
				SetPlayerAnimation(Player.AnimationState.NEW_PIPE);
				GetComponent<AudioSource>().Stop();
            }
        }

        CamUpdate();
    }

    void ChangeState(PlayerState state)
    {
        playerState = state;
        if (listener != null)
        {
            listener.PlayerStateChange(playerState);
        }
    }

    void CamUpdate()
    {
		Vector3 newPos=transform.position ;
		// The camera aims 0.85 units ahead of the player and keeps its own y and z.
		newPos.x+=0.85f	;
		newPos.y=Camera.main.transform.position.y	;	
		newPos.z=Camera.main.transform.position.z	;	
		// Vector3.Lerp clamps t to 0..1. At 60 fps, t ≈ 0.05 closes about 5% of the gap each
		// frame. Below about 3 fps, t reaches 1 and the camera jumps straight to the target.
		Camera.main.transform.position=Vector3.Lerp(Camera.main.transform.position,newPos,3*Time.deltaTime)			;	
    }

    public PlayerState GetPlayerState()
    {
        return playerState;
    }

	public void SetPlayerAnimation(Player.AnimationState state)
	{
		switch(state)
		{
		case AnimationState.IDLE:
			animator.Play("Player_Idle");
			
			break;
		case AnimationState.NEW_PIPE:
			animator.Play("Player_NewPipe");
			GM.self.ShowDropBoard();
			break;
		case AnimationState.PIPE_BUILDING:
			animator.Play("Player_PipeBuilding");
			break;
		case AnimationState.DRILLING:
			animator.Play("Player_PipeDrilling");
			break;
		case AnimationState.MOUTH_OPENING :
			animator.Play("Player_MouthOpening");
            if (!DB.IsMuted())
            {
                GM.self.GetAudioSource(0).Play();
            }
			break;
		case AnimationState.DRINKING:
			animator.Play("Player_WaterDrinking");
			break;
		case AnimationState.MOUTH_CLOSING :
			animator.Play("Player_MouthClosing");
			GM.self.GetAudioSource(0).Stop();
			break;
        case AnimationState.WALKINK:
			animator.Play("Player_Walk");
			break;
        case AnimationState.GAME_OVER:
			animator.Play("Player_GameOver");
			GM.self.GetAudioSource(0).Stop();
			break;
		}
	}

	public void SetPlayerListener(IPlayerListener listener)
	{
        this.listener = listener;
	}

    /// <summary>
    /// This does not notify the listener, unlike ChangeState.
    /// </summary>
    public void SetPlayerState(PlayerState state)
    {
        playerState = state;
    }

	public void SetNextPosX(float pos)
	{
		NextPosX=pos;
	}

}
