/*
 * Plays a short impact: a child light is moved five units along its local up, dims with the
 * particle count, and the object destroys itself after one second.
 */
using UnityEngine;

public class SU_LaserImpact : MonoBehaviour
{
    private Light _cacheLight;

    void Awake()
    {
        if (gameObject.GetComponentInChildren<Light>() != null)
        {
            _cacheLight = gameObject.GetComponentInChildren<Light>();
            _cacheLight.intensity = 1.0f;
            _cacheLight.transform.Translate(Vector3.up * 5, Space.Self);
        }
        else
        {
            Debug.LogWarning("Missing required child light. Impact light effect won't be visible");
        }

        Destroy(gameObject, 1);
    }

    void Update()
    {
        if (_cacheLight != null)
        {
            // At 50 live particles the intensity is 1; at 25 it is 0.5.
            _cacheLight.intensity = transform.GetComponent<ParticleSystem>().particleCount / 50.0f;
        }
    }
}
