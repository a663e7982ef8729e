/*
 * Keeps the camera in a fixed direction from the player with smoothing and a fixed rotation,
 * pulling it back as playControl.scalelevel grows.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Camera cam;
    public GameObject player;
    Vector3 offset;
    Vector3 from; 
    public PlayControl playControl;
    public float dis;
    float distance;
    Quaternion camFirstRotate;

    // Start is called before the first frame update
    void Start()
    {
        // Captured before LookAt, and Update reapplies it every frame, so the LookAt rotation
        // lasts only until the first Update.
        camFirstRotate = cam.transform.rotation;
        cam.transform.LookAt(player.transform);
        dis = 6;
        // The offset is (0, 16.72, -11.7), about 20.4 units long. Each scalelevel adds dis units
        // along it, so scalelevel 2 puts the camera about 32.4 units from the player.
        offset = new Vector3(0f, 16.65f, -11.7f) - new Vector3(0f, -0.07f, 0f);
        distance = offset.magnitude;
        from = cam.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 to = offset.normalized * (distance + playControl.scalelevel * dis) + player.transform.position;
        from = Vector3.Lerp(from, to, 10 * Time.deltaTime);
        cam.transform.position = from;
        cam.transform.rotation = camFirstRotate;
    }
}
