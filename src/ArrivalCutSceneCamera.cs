using UnityEngine;

public class ArrivalCutSceneCamera : MonoBehaviour {

    public GameObject Target;
    public GameObject WarpEffect;
    public float WarpEffectOnTime;
    private float WarpEffectTimer;
    public float MaxDistance = 20;
    public float CameraRatotionSpeed;
    public float MoveSpeed;
    private float CameraStartMoveTimer;
    public float CameraStartMoveTime;
    private AudioSource WarpEffectAS;
    public AudioClip WarpInSFX;
    public float WarpSFXWarpInPlayTime = 3;
    private float WarpInSFXTimer;
    private bool WarpSFXPlayed;
    private Camera MainCam;

    // Use this for initialization
    void Start ()
    {
        MainCam = Camera.main;

        // The main camera's listener is turned off while this camera runs, so only one
        // AudioListener is active at a time.
        MainCam.GetComponent<AudioListener>().enabled = false;

        if(WarpEffect != null)
        {
            WarpEffectAS = WarpEffect.GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update ()
    {

        if (Target != null)
        {
            var targetRotation = Quaternion.LookRotation(Target.transform.position - transform.position);
            // Slerp by deltaTime times speed gives an easing turn that slows as it nears the
            // target direction.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * CameraRatotionSpeed);
        }

        if(WarpEffect != null)
        {
            WarpInSFXTimer += Time.deltaTime;

            // The sound and the visual effect use separate timers, so the sound can be set to play
            // after the effect appears; a sound due earlier waits until the effect object is active.
            if (WarpInSFXTimer >= WarpSFXWarpInPlayTime && !WarpSFXPlayed && WarpEffectAS.isActiveAndEnabled)
            {
                WarpEffectAS.PlayOneShot(WarpInSFX);
                WarpSFXPlayed = true;
            }

            WarpEffectTimer += Time.deltaTime;

            if (WarpEffectTimer >= WarpEffectOnTime && !WarpEffect.activeInHierarchy)
            {
                WarpEffect.SetActive(true);
            }
        }

        CameraStartMoveTimer += Time.deltaTime;

        // Handing the listener back before disabling this camera keeps the scene from being left
        // with no audio listener.
        if(CameraStartMoveTimer >= CameraStartMoveTime)
        {
            MainCam.GetComponent<AudioListener>().enabled = true;
            this.gameObject.SetActive(false);
        }

    }
}
