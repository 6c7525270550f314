/*
 * Aims the gun at the mouse each frame and keeps the ammunition count shown in a Text.
 * PlayerController calls Shot, and ammunition pickups call AddAmmunition.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerGun : MonoBehaviour {
    private int ammunition = 5;

    private PlayerController playerController;

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject bullet;
    [SerializeField]
    public Transform gun;
    [SerializeField]
    private Transform firePoint;
    
    [SerializeField]
    private Text ammunitionText;

    private Vector3 mouseDirection;
    private float angle;

    private void Start() {
        playerController = GetComponent<PlayerController>();
    }

    // Update is called once per frame
    private void Update() {
        if (Time.timeScale != 0) {
            if (playerController.alive) {
                // The mouse is projected in front of the camera, and the gun's z rotation follows
                // the angle from the gun to that point.
                mouseDirection = (cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1.7f)) - gun.position).normalized;
                angle = Mathf.Atan2(mouseDirection.y, mouseDirection.x) * Mathf.Rad2Deg;
                gun.rotation = Quaternion.Euler(45, 0, angle);

                Vector3 localScale = Vector3.one;

                // Past 90 degrees either way the gun points left, so its y scale is flipped to
                // keep the sprite upright.
                if (angle > 90 || angle < -90) {
                    localScale.y = -1;
                } else {
                    localScale.y = 1;
                }

                gun.localScale = localScale;
            }
        }
    }

    public void AddAmmunition() {
        ammunition += 2;
        ammunitionText.text = ammunition.ToString();
    }

    public void Shot() {
        // With no ammunition no bullet spawns, but PlayerController has already started its
        // cooldown.
        if (ammunition > 0) {
            ammunition -= 1;
            ammunitionText.text = ammunition.ToString();
            Instantiate(bullet, firePoint.position, firePoint.rotation);
        }
    }
}
