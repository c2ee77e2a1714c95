/*
 * Flies the ship straight ahead once EscapeGo is called: it lights the burners, plays the launch
 * sound and accelerates along its forward axis, then deactivates the object after ten seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class HammerShipEscape : MonoBehaviour {

    Rigidbody ShipRb;

    public float Speed;
    public float MaxSpeed = 300;
    public float Acceleration = 10;

    public bool Escape;
    Animator anim;

    public float LifeTimer;

    public List<ParticleSystem> Burners = new List<ParticleSystem>();

    public AudioClip BlastOff;
    public AudioSource As;

	// Use this for initialization
	void Start () {
        ShipRb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        As = GetComponent<AudioSource>();

        // Burners stay off until EscapeGo plays them.
        foreach (ParticleSystem p in Burners)
        {
            p.Stop();
        }
	}
	
	// Update is called once per frame
	public void Update () {
        if (Escape)
        {
            // Acceleration applies per frame, not per second: with 10 and a cap of 300, full speed
            // comes after 30 frames.
            Speed = Mathf.MoveTowards(Speed, MaxSpeed, Acceleration);
            this.transform.position += this.transform.forward * Speed * Time.deltaTime;
            LifeTimer += Time.deltaTime;

            if (LifeTimer >= 10)
            {
                this.gameObject.SetActive(false);
            }
        }
	}

    public void EscapeGo()
    {
        anim.SetTrigger("EmissiveOn");
        foreach (ParticleSystem p in Burners)
        {
            p.Play();
        }
        Escape = true;
        As.PlayOneShot(BlastOff,1f);
    }
}
