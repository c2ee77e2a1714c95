/*
 * Orbits a camera around the focus object at a fixed distance and height, easing its orbit angle
 * toward a heading derived from the focus's yaw. Each FixedUpdate unwraps the target angle to
 * within 180 degrees of the current one so the camera turns the short way. It then steps part of
 * the gap, wraps the result into 0 to 360, places the camera on a circle around the focus and
 * pitches it down by camLookDown. While the focus's ShipMovement reports Warping, the position
 * eases with WarpLerpSpeed instead of the fixed rate.
 */
using UnityEngine;

public class camTurn : MonoBehaviour
{
    [SerializeField]
    private GameObject focus;

    /// <summary>
    /// Angles in degrees; direction is the current orbit angle.
    /// </summary>
    private float targetDirection;
    private float direction;
    private float speed;

    public float WarpLerpSpeed;

    [SerializeField]
    private float rotateForce = 5f;
    [SerializeField]
    private float camDistance = 10f;
    [SerializeField]
    private float camHeight = 8f;
    [SerializeField]
    private float camLookDown = 10f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void FixedUpdate()
    {

        // 1. 目的のangleを計算
        targetDirection = -focus.transform.eulerAngles.y - 90;

        // 2. 目的のangleと今のangleの差が180以下(出力が-180以下）なら360足すことで、逆簾の回転を防ぐ

        while (targetDirection - direction <= -180.0f)
        {
            targetDirection += 360;
        }

        // 2. 目的のangleと今のangleの差が180以上（出力が180以上）なら360引くことで、逆簾の回転を防ぐ
        while (targetDirection - direction >= 180.0f)
        {
            // Example: current 10 and target 350 give a gap of 340, so 360 is subtracted and the
            // target becomes -10, a 20 degree turn.
            targetDirection -= 360;
        }

        // 今のangleから目的のangleまでの差を定義　+回転なら反時計回り　-回転なら時計回り
        speed = (targetDirection - direction) * rotateForce;

        // 今のangleに近づいて行く
        direction += speed * Mathf.Deg2Rad;

        // 4. 0～360で推移させる
        if (direction >= 360)
        {
            // Each tick moves about 8.7 percent of the gap at rotateForce 5 (rotateForce times
            // Deg2Rad), so a 90 degree gap moves about 7.9 degrees.
            direction -= 360;
        }
        else if (direction < 0)
        {
            direction += 360;
        }

        if (focus.GetComponent<ShipMovement>().Warping == true)
        {
            // The warp factor is WarpLerpSpeed times the frame time times 5000; Lerp clamps it to
            // 1, at which point the camera lands exactly on the orbit point.
            transform.position = Vector3.Lerp(transform.position, focus.transform.position + new Vector3(camDistance * Mathf.Cos(direction * Mathf.Deg2Rad), camHeight, camDistance * Mathf.Sin(direction * Mathf.Deg2Rad)), WarpLerpSpeed * Time.deltaTime * 5000f);
        }
        else
        {
            // Outside warp the factor is 200 times the step; with a 0.02 second step that is 4,
            // clamped to 1, so the camera sits on the orbit point each tick.
            transform.position = Vector3.Lerp(transform.position, focus.transform.position + new Vector3(camDistance * Mathf.Cos(direction * Mathf.Deg2Rad), camHeight, camDistance * Mathf.Sin(direction * Mathf.Deg2Rad)), 200f * Time.deltaTime);
        }
        // Yaw of -direction - 90 undoes the offset used for targetDirection, so once settled the
        // camera's yaw matches the focus's yaw.
        transform.rotation = Quaternion.Euler(camLookDown, -direction - 90, 0);
    }
}
