using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Plays each clip once when the particle system's time passes its start time. Clips, start times
/// and played flags are matched by index, so the lists must line up.
/// </summary>
public class ParticleEffectAudioController : MonoBehaviour
{
    #region Parameters
    //Auto-audio-play for particle effects like explosions. Adjust settings in the ParticleEffect under
    // Start Time in Particle System, Audio Source must be unticked for Play on Awake
    
    private ParticleSystem Ps;
    private AudioSource As;
    public List<AudioClip> Explosions = new List<AudioClip>();
    public List<float> AudioClipStartTime = new List<float>();
    public List<bool> AudioPlayed = new List<bool>();
    
    #endregion
    
    void OnEnable()
    {
        if (Ps == null)
        {
            Ps = GetComponent<ParticleSystem>();
        }

        if (As == null)
        {
            As = GetComponent<AudioSource>();
        }

        // Clears the flags so an effect reused from the pool plays its sounds again.
        for (int i = 0; i < AudioPlayed.Count; i++)
        {
            AudioPlayed[i] = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Ps.isPlaying)
        {

            for (int i = 0; i < AudioClipStartTime.Count; i++)
            {
                if (Ps.time >= AudioClipStartTime[i] && !AudioPlayed[i])
                {
                    As.PlayOneShot(Explosions[i], 1.0f);
                    AudioPlayed[i] = true;
                }
            }
        }

        // The flags also reset when the system stops, so replaying without a disable still
        // triggers the sounds.
        if (Ps.isStopped)
        {

            for (int i = 0; i < AudioPlayed.Count; i++)
            {
                if (AudioPlayed[i])
                {
                    AudioPlayed[i] = false;
                }
            }

        }
    }
}
