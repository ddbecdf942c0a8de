/*
 * Keeps this object trailing the player horizontally at a padded offset from the camera's left
 * edge, with smoothing each physics step. It also lowers the object in proportion to how far it
 * moved right, so it descends along with the slope.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class SnowCenterPos : MonoBehaviour {

    public GameObject player;
    Rigidbody2D playerRB;
    float initialSize;
    public float xSpeed = 10, ySpeedUp = .5f, playerPadding = 20;

    // Use this for initialization
    void Start () {
        playerRB = player.GetComponent<Rigidbody2D>();
        initialSize = Camera.main.orthographicSize;
    }

    void FixedUpdate()
    {
        Vector3 pos = transform.position;
        float leftBound;
        // Camera centre minus the world x of the screen's left edge, which is half the visible
        // width.
        leftBound = Camera.main.transform.position.x - (Camera.main.ScreenToWorldPoint(Vector3.zero).x);
        pos.x = Mathf.Lerp(pos.x, player.transform.position.x + leftBound - (playerPadding * initialSize), Time.deltaTime * xSpeed);
        // Each unit moved right lowers the object by ySpeedUp.
        pos.y -= (pos.x - transform.position.x) * ySpeedUp;
        transform.position = pos;
    }
}
