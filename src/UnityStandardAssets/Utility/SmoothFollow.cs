using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>
    /// Keeps the camera distance behind the target on the XZ plane, easing toward its yaw and
    /// height.
    /// </summary>
    public class SmoothFollow : MonoBehaviour
    {
        // The target we are following
        [SerializeField]
        private Transform target;
        // The distance in the x-z plane to the target
        [SerializeField]
        private float distance = 10.0f;
        // the height we want the camera to be above the target
        [SerializeField]
        private float height = 5.0f;
        /// <summary>
        /// A damping value times deltaTime is the lerp fraction for that frame. At 2 and 60 fps,
        /// the camera closes about 3.3% of the gap each frame. A value of 0 never follows, and
        /// large values snap.
        /// </summary>
        [SerializeField]
        private float rotationDamping;
        [SerializeField]
        private float heightDamping;


        // Use this for initialization
        void Start() { }
        
        // Update is called once per frame
        void LateUpdate()
        {
            // Early out if we don't have a target
            if (!target)
                return;

            // Calculate the current rotation angles
            var wantedRotationAngle = target.eulerAngles.y;
            // Only the target's yaw and height are followed. Pitch and roll are ignored.
            var wantedHeight = target.position.y + height;

            // LerpAngle takes the short way around, so going from 350 to 10 degrees does not spin
            // 340 degrees.
            var currentRotationAngle = transform.eulerAngles.y;
            var currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);

            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping*Time.deltaTime);

            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            // Horizontal distance is always exact. Only the rotation and height are eased.
            transform.position -= currentRotation*Vector3.forward*distance;

            // Set the height of the camera
			transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);

            // Always look at the target
            transform.LookAt(target);
        }
    }
}
