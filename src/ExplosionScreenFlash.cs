/*
 * Keeps the full-screen Image tagged ExplosionFlash transparent at Start. Whenever its color is
 * not clear, each frame lerps it back toward clear by deltaTime, so a flash fades fast at first
 * and then eases off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplosionScreenFlash : MonoBehaviour {

    Image ExplosionFlashImage;



	// Use this for initialization
	void Start () {


        if(ExplosionFlashImage == null)
        {

            ExplosionFlashImage = GameObject.FindGameObjectWithTag("ExplosionFlash").GetComponent<Image>();

        }

        ExplosionFlashImage.color = Color.clear;
		
	}
	
	// Update is called once per frame
	void Update () {


        //Fade ExplosionFlashImage
        if(ExplosionFlashImage.color != Color.clear)
        {
            ExplosionFlashImage.color = Color.Lerp(ExplosionFlashImage.color, Color.clear, Time.deltaTime);


        } 
        	
	}
}
