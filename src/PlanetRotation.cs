/*
 * Spins this object about rotationAxis at rotationSpeed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class PlanetRotation : MonoBehaviour
{
    public float rotationSpeed = 1.0f;
    public Vector3 rotationAxis = Vector3.up;

    void Start()
    {

    }

    void Update()
    {
        transform.Rotate(rotationAxis, rotationSpeed * Time.deltaTime);
    }
}
