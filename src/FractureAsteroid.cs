/*
 * Swaps a whole asteroid for its prebuilt fractured copy. Start hides the copy, matches its
 * position, rotation and scale to the whole mesh, and gathers each piece's Rigidbody, including
 * inactive ones. ExplodeAsteroid then shows the pieces, applies an explosion impulse to each,
 * plays sound and particles and turns the light off. The Exploded flag makes this happen only
 * once. While BuildLight is set, Update raises the light's intensity by LightIncreaseFactor per
 * second.
 */
using System.Collections.Generic;
using UnityEngine;

public class FractureAsteroid : MonoBehaviour
{

    public GameObject WholeAsteroid;
    public GameObject FracturedAsteroidGO;
    public List<Rigidbody> Pieces = new List<Rigidbody>();

    public bool Exploded;
    public AudioClip AsteroidExplosion;
    public ParticleSystem ExplosionEffect;
    public Light ExplosionLight;

    public bool BuildLight;

    public float LightIncreaseFactor = 2f;

    AudioSource AS;

    // Use this for initialization
    void Start()
    {

        WholeAsteroid.SetActive(true);
        FracturedAsteroidGO.SetActive(false);

        AS = GetComponent<AudioSource>();

        FracturedAsteroidGO.transform.position = WholeAsteroid.transform.position;
        FracturedAsteroidGO.transform.rotation = WholeAsteroid.transform.rotation;
        FracturedAsteroidGO.transform.localScale = WholeAsteroid.transform.localScale;

        foreach (Rigidbody RB in FracturedAsteroidGO.GetComponentsInChildren<Rigidbody>(true))
        {

            Pieces.Add(RB);

        }

        // These two lines replace any inspector values with the first ParticleSystem and Light
        // found on this object or its children.
        ExplosionEffect = GetComponentInChildren<ParticleSystem>();
        ExplosionLight = GetComponentInChildren<Light>();


    }

    // Update is called once per frame
    void Update()
    {

        if (BuildLight)
        {
            ExplosionLight.intensity += (Time.deltaTime * LightIncreaseFactor);

        }


    }

    public void ExplodeAsteroid(float ExplosiveForce)
    {

        if (!Exploded)
        {
            WholeAsteroid.SetActive(false);

            FracturedAsteroidGO.SetActive(true);

            for (int i = 0; i < Pieces.Count; i++)
            {
                Pieces[i].AddExplosionForce(ExplosiveForce, Pieces[i].transform.position, 1000, 0f, ForceMode.Impulse);

            }

            AS.PlayOneShot(AsteroidExplosion, 1f);
            ExplosionEffect.Play();
            ExplosionLight.enabled = false;
            Exploded = true;
        }




    }
}
