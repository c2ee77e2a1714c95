/*
 * Hides its object lifeTime seconds after each enable, moving it back under ParentHolder first.
 */
using UnityEngine;

public class DecalLifeTime : MonoBehaviour
{

    public Transform ParentHolder;

    public float lifeTime = 0.1f;

    void OnEnable()
    {
        Invoke("Deactivate", lifeTime);
    }

    void Deactivate()
    {
        transform.parent = ParentHolder;
        gameObject.SetActive(false);
    }
}
