using UnityEngine;

/// <summary>
/// Carrier superweapon that detaches once it leaves the level boundary and flies straight ahead
/// until it reaches Terra.
/// </summary>
public class MainCarrierWeaponController : MonoBehaviour
{
    //PrivateVariables
    private Fungus.Flowchart ThisLevelFlowChart;
    private LevelBoundaryController LevelBoundaryControl;
    private ClosureController LevelController;


    public bool Shoot;

    //How quickly it moves towards Terra
    public float MoveSpeed = 50f;

    public float TerraDistance;

    public GameObject Terra;


    public string TerraDeathBlockName;

    public AudioClip Fired; 
    public bool PlayFired;
    public AudioClip Moving;
    public bool isMovingPlaying;
    public AudioClip ChargeUp;
    public AudioSource As;

    public AudioSource CannonFired;

    // Start is called before the first frame update
    void Start()
    {
        LevelBoundaryControl = GameObject.FindGameObjectWithTag("LevelBoundary").GetComponent<LevelBoundaryController>();
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
        LevelController = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ClosureController>();
        // The charge-up clip loops until the weapon fires.
        As.clip = ChargeUp;
        As.loop = true;
        As.Play();

    }

    // Update is called once per frame
    void Update()
    {

        //Check if shoot bool is true
        if (Shoot)
        {
            // PlayFired makes the fired clip play once instead of restarting every frame.
            if (!PlayFired)
            {
                As.Stop();
                As.clip = Fired;
                As.loop = false;
                As.Play();
                PlayFired = true;
            
            }


            //set parent of weapon to null so it wont follow the carrier
            if (this.transform.parent != null)
            {
                this.transform.parent = null;
            }

            //move the weapons towards Terra
            this.transform.position += this.transform.forward * MoveSpeed * Time.deltaTime;

            TerraDistance = Vector3.Distance(this.transform.position, Terra.transform.position);
            //Terra will die if weapon gets within 9000 units of Terra

            if (TerraDistance <= 9000)
            {
                LevelController.TerraHit = true;
                As.Stop();

                Debug.Log("HitTerraDistance");
                this.gameObject.SetActive(false);
            }

        }
    }
    private void OnTriggerExit(Collider other)
    {

        // The !Shoot check keeps TerraDeath from being scheduled more than once.
        if (other.gameObject.CompareTag("LevelBoundary") && !Shoot)
        {
            //set parent of weapon to null so it wont follow the carrier
            this.transform.parent = null;

            Shoot = true;
            LevelController.MoveCarrier = false;
            // The Fungus block runs half a second after release, independent of whether Terra is
            // reached.
            Invoke("TerraDeath", 0.5f);


        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.CompareTag("Terra"))
        {
            LevelController.TerraHit = true;

            Debug.Log("HitTerraCollision");
            this.gameObject.SetActive(false);

        }
    }


    public void TerraDeath()
        {

            ThisLevelFlowChart.ExecuteBlock(TerraDeathBlockName);

    }




}
