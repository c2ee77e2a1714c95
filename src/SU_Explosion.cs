/*
 * Destroys its object destroyAfterSeconds after Awake, eight seconds by default.
 */
using UnityEngine;

public class SU_Explosion : MonoBehaviour
{
    public float destroyAfterSeconds = 8.0f;

    void Awake()
    {
        Destroy(gameObject, destroyAfterSeconds);
    }
}
