/*
 * Declares a MonoBehaviour component that has no fields or behaviour yet.
 */
using UnityEngine;

public class TutorialPhysicsObjectsController : MonoBehaviour
{
	

}
