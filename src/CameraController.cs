/*
 * Drives a Rigidbody2D horizontally at the player's speed, with preset faster and slower speeds
 * that other code can switch between. Movement stops whenever the game is inactive.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    PoeController poeController;

    public Rigidbody2D myRigidbody;
    Vector2 cameraSpeedVector;

    Vector2 defaultCameraSpeedVector;
    Vector2 cameraIncreasedSpeedVector;
    Vector2 cameraDecreasedSpeedVector;
    float defaultPlayerSpeed;
    float percentSpeedToIncreaseAndReduce;

    // Start is called before the first frame update
    void Start()
    {
        myRigidbody = GetComponent<Rigidbody2D>();

        if (FindObjectOfType<PoeController>())
        {
            poeController = FindObjectOfType<PoeController>();
            defaultPlayerSpeed = poeController.playerSpeed;
            // The adjustment is 15% of player speed. With playerSpeed 4 it is 0.6, which gives 4.6
            // for the increased speed and 3.4 for the decreased one.
            percentSpeedToIncreaseAndReduce = defaultPlayerSpeed * 0.15f;

            defaultCameraSpeedVector = new Vector2(defaultPlayerSpeed, 0f);
            cameraIncreasedSpeedVector = new Vector2(defaultPlayerSpeed + percentSpeedToIncreaseAndReduce, 0f);
            cameraDecreasedSpeedVector = new Vector2(defaultPlayerSpeed - percentSpeedToIncreaseAndReduce, 0f);
            cameraSpeedVector = defaultCameraSpeedVector;
        } else
        {
            // Without a PoeController the speed vectors stay zero, so the component disables
            // itself and FixedUpdate no longer runs.
            this.enabled = false;
        }
    }

    void FixedUpdate()
    {
        // Velocity is reassigned on every physics step, so a speed switch takes effect on the next
        // step and an inactive game halts the camera.
        if(GameManager.Instance.IsGameActive)
        myRigidbody.velocity = cameraSpeedVector;
        else
        myRigidbody.velocity = Vector2.zero;
    }

    public void IncreaseSpeedCamera()
    {
        cameraSpeedVector = cameraIncreasedSpeedVector;
    }

    public void ReduceSpeedCamera()
    {
        cameraSpeedVector = cameraDecreasedSpeedVector;
    }

    public void ResetSpeedCamera()
    {
        cameraSpeedVector = defaultCameraSpeedVector;
    }
}
