using UnityEngine;

/// <summary>
/// The pipe: drills down until it is Depth below the ground, then pumps with its particles.
/// </summary>
public class PipeMaker : MonoBehaviour
{
    public enum PipeState
    {
        NOTHING,
        DRILLING,
        DRILLED
    }

    public float Depth = 3;
    public float DrillSpeed = 2;
    private PipeState pipeState;

    void Update()
    {
        // The ground is at y 0, where the player stands.
        if (pipeState == PipeState.DRILLING)
        {
            transform.position += Vector3.down * DrillSpeed * Time.deltaTime;
            if (transform.position.y <= -Depth)
            {
                transform.position = new Vector3(transform.position.x, -Depth, 0);
                pipeState = PipeState.DRILLED;
            }
        }
    }

    public PipeState GetState()
    {
        return pipeState;
    }

    public void SetState(PipeState state)
    {
        pipeState = state;
    }

    public void SetPumping(bool pumping)
    {
        if (pumping)
        {
            GetComponent<ParticleSystem>().Play();
        }
        else
        {
            GetComponent<ParticleSystem>().Stop();
        }
    }

    public bool ParticlePlaying()
    {
        return GetComponent<ParticleSystem>().isPlaying;
    }
}
