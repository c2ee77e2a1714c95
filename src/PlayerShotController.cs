/*
 * Moves an instantiated shot forward by physics, locking onto the first Enemy-tagged object hit by
 * a radius-2 sphere cast ahead and facing it each frame. A collision spawns the impact prefab at
 * the contact point under the JunkParent object and destroys the shot; otherwise destruction is
 * scheduled two seconds after its first frame.
 */
using UnityEngine;

public class PlayerShotController : MonoBehaviour 
{

    Rigidbody rb;
    public Transform Target;
    public GameObject PlasmaShotCollisionPreFab;
    GameObject JunkParentHolder;
    public float ShotSpeed = 30, ShotDamage = 10;

    void Start()
    {
        JunkParentHolder = GameObject.FindGameObjectWithTag("JunkParent");
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Speed is ShotSpeed units per second along the forward direction.
        rb.velocity = transform.forward * ShotSpeed;
    }

    void Update()
    {

        RaycastHit hit;

        // The cast runs only while no target is held; a hit on anything not tagged Enemy leaves
        // Target null, so it tries again next frame.
        if (Target == null && Physics.SphereCast(transform.position, 2, transform.forward, out hit))
        {
            if(hit.collider.gameObject.tag == "Enemy")
            {
                Target = hit.collider.transform;
            }
        }
        if(Target != null)
        {
            transform.LookAt(Target);
        }
        Destroy(gameObject, 2.0f);
    }

    void OnCollisionEnter(Collision collision)
    {
        GameObject CollisionEffect = Instantiate(PlasmaShotCollisionPreFab, collision.contacts[0].point, PlasmaShotCollisionPreFab.transform.rotation);
        CollisionEffect.transform.parent = JunkParentHolder.transform;
        Destroy(gameObject);
    }
}
