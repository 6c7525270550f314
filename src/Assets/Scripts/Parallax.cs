/*
 * Moves a repeating background sprite by a fraction of the camera's x and shifts it forward or
 * back by one sprite width once the camera has passed it.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {
    [SerializeField]
    private GameObject cam;
    [SerializeField]
    private float parallaxEffect;

    private float length;
    private float startPos;

    void Start() {
        startPos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    void Update() {
        // With parallaxEffect 0.5 and camera x 10, the sprite sits at startPos + 5 and
        // relativeCameraX is 5.
        float relativeCameraX = cam.transform.position.x * (1 - parallaxEffect);
        float distance = cam.transform.position.x * parallaxEffect;

        transform.position = new Vector3(startPos + distance, transform.position.y, transform.position.z);

        if (relativeCameraX > startPos + length) {
            startPos += length;
        } else if (relativeCameraX < startPos - length) {
            startPos -= length;
        }
    }
}
