/*
 * Spins the object each frame by rotation degrees per second, in local space.
 */
using UnityEngine;

public class MC_AutoRotate : MonoBehaviour {

    public Vector3 rotation;

    void Update()
    {
        transform.Rotate(rotation * Time.deltaTime);
    }

}
