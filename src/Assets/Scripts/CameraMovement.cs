/*
 * Scrolls the camera right at a constant 0.25 units per second.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {
    private void FixedUpdate() {
        transform.position = new Vector3(transform.position.x + (0.25f * Time.deltaTime), transform.position.y, transform.position.z);
    }
}
