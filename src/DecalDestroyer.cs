/*
 * Destroys its game object lifeTime seconds after starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 0.25f;
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(this.gameObject);
    }

}
