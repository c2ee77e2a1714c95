// Stand-in for Ultimate Fracturing's FracturedObject: Explode records that it exploded, where and how hard; no chunks fly.
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public bool Exploded;
    public Vector3 ExplosionPosition;
    public float ExplosionForce;

    public void Explode(Vector3 position, float force)
    {
        Exploded = true;
        ExplosionPosition = position;
        ExplosionForce = force;
    }
}
