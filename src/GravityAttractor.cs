/*
 * Pulls a body toward this object each time Attract is called and turns the body so its up axis
 * points away from this object's centre.
 */
using UnityEngine;

public class GravityAttractor : MonoBehaviour
{
    /// <summary>
    /// Negative, so a force along the outward direction pulls the body inward.
    /// </summary>
    public float gravity = -9.8f;

    public void Attract(Transform body)
    {
        Vector3 gravityUp = (body.position - transform.position).normalized;
        Vector3 localUp = body.up;

        Rigidbody bodyRigidbody = body.GetComponent<Rigidbody>();

        if (bodyRigidbody != null)
        {
            bodyRigidbody.AddForce(gravityUp * gravity);

            // Rotation that brings the body's current up onto the outward direction, eased in at
            // five times the step time rather than snapped.
            Quaternion targetRotation = Quaternion.FromToRotation(localUp, gravityUp) * body.rotation;
            body.rotation = Quaternion.Slerp(body.rotation, targetRotation, Time.deltaTime * 5f);
        }
        else
        {
            Debug.LogWarning("No Rigidbody component found on the body to apply gravity.");
        }
    }
}
