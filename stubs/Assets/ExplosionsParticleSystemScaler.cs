// Stand-in for the explosions pack's ExplosionsParticleSystemScaler: AdjustScale records the scale in NewScale (1 until adjusted).
using UnityEngine;

public class ExplosionsParticleSystemScaler : MonoBehaviour
{
    public float NewScale = 1f;

    public void AdjustScale(float scale) { NewScale = scale; }
}
