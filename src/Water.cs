/*
 * Drains one water pocket while the Pipe-tagged pipe's PipeMaker reports DRILLED. When the pipe
 * tip overlaps WaterLayer, the child "Area" is pulled toward the tip. The shader _Height on this
 * sprite and its "Bubble" child is lowered by the matching fraction, and the remaining drops go to
 * the listener. Once the tip leaves the water after pumping and PipeMaker's particles stop, the
 * pipe is reset to NOTHING and WaterPumped fires. If the tip is not in water while the state is
 * still READY, WaterDryPumped fires instead. waterState starts at READY, the enum default.
 */
using UnityEngine;

public class Water : MonoBehaviour 
{
    public enum WaterState
    {
        READY,
        INWATER,
        DONE
    }
    public interface IWaterListener
    {
        void WaterPumped();
        void WaterDryPumped();
        void DropCountChanged(int drop);
    }


    public LayerMask WaterLayer;
    public int WaterDrops;
    private IWaterListener listener;
    private GameObject Pipe;

    private float waterLevel;
    private float lastWaterLevel;

    private float DigHeight = 1;

    

    private WaterState waterState;

    void Start()
    {
        Pipe = GameObject.FindGameObjectWithTag("Pipe");
        // This is the sprite height in world units. It turns the child's vertical movement into a
        // _Height fraction.
        DigHeight = GetComponent<SpriteRenderer>().sprite.bounds.size.y;
        // This is the starting _Height. Drops are always counted against it, not against the
        // previous frame.
        waterLevel=GetComponent<SpriteRenderer>().material.GetFloat("_Height");
        lastWaterLevel = waterLevel;
    }

    void Update()
    {
        if (GM.self.GetGameState() != GM.GameState.GAME && GM.self.GetGameState() != GM.GameState.TUTORIAL)
        {
            return;
        }

        // The pipe is looked up again every frame, and the method returns while none is tagged.
        Pipe = GameObject.FindGameObjectWithTag("Pipe");
        if (Pipe == null)
        {
            return;
        }

        PipeMaker maker = Pipe.GetComponent<PipeMaker>();
        if (maker.GetState() == PipeMaker.PipeState.DRILLED)
        {

            Vector2 pipePos = new Vector2(Pipe.transform.position.x, Pipe.transform.position.y);
            bool inWater = Physics2D.OverlapCircle(pipePos, 0.01f, WaterLayer);
            if (inWater)
            {
                SetWaterState(WaterState.INWATER);

                float lastPos = transform.GetChild(0).position.y;
                Vector3 pumpPos = Pipe.transform.position;
                pumpPos.y -= 0.05f;
                transform.FindChild("Area").position = Vector3.MoveTowards(transform.GetChild(0).position, pumpPos, 5 * Time.deltaTime);
                float newPos = transform.GetChild(0).position.y;
                newPos = lastPos - newPos;
                // Example: with DigHeight 2, a 0.1 drop of the first child lowers both _Height
                // values by 0.05.
                newPos = newPos / DigHeight;

                SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                sprite.material.SetFloat("_Height", sprite.material.GetFloat("_Height") - newPos);


                sprite = transform.FindChild("Bubble").GetComponent<SpriteRenderer>();
                sprite.material.SetFloat("_Height", sprite.material.GetFloat("_Height") - newPos);


                lastWaterLevel = GetComponent<SpriteRenderer>().material.GetFloat("_Height") ;
                float diff = (waterLevel - lastWaterLevel)/waterLevel;
               
                
               // Example: waterLevel 1, current 0.6 and WaterDrops 10 give diff 0.4, which rounds
               // to 4, so 6 drops are reported.
               diff = Mathf.Round(diff *WaterDrops);

                     
                
                if (listener != null)
                {
                    // Losses past WaterDrops are reported as 0, never as a negative count.
                    if ((WaterDrops-(int)diff)<0)
                    {
                        listener.DropCountChanged(0);
                    }
                    else
                    {
                        listener.DropCountChanged(WaterDrops - (int)diff);
                    }
                    
                }

                maker.SetPumping(true);
            }
            else
            {
                maker.SetPumping(false);
            }

            // Completion waits for PipeMaker's particle effect to finish, so the pipe is not reset
            // mid-effect.
            if (!inWater && waterState == WaterState.INWATER && !maker.ParticlePlaying())
            {
                maker.SetPumping(false);
                maker.SetState(PipeMaker.PipeState.NOTHING);
                SetWaterState(WaterState.DONE);
                if (listener != null)
                {
                    listener.WaterPumped();
                }
            }

            if (!inWater && waterState == WaterState.READY)
            {

                SetWaterState(WaterState.DONE);

                if (listener != null)
                {
                    listener.WaterDryPumped();
                }
            }


        }
    }

    public int GetWaterDrops()
    {
        return WaterDrops;
    }

    public void SetWaterState(WaterState state)
    {
        waterState = state;
    }

    public void SetWaterListener(IWaterListener listener)
    {
        this.listener = listener;
    }
}
