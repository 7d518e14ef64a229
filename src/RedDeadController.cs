/*
 * Spawns a chaser behind the player once the player's speed has been reduced for long enough, and
 * removes it when it falls too far behind. Update adds to the appearance timer and switches the
 * chaser on or off. FixedUpdate moves it at the player's speed along x, but only while it is
 * active and the game is running. While it is shown, two coroutines start each other in turn, so
 * the idle and scream objects alternate. Start has to find a PoeController; if it finds none, the
 * component turns itself off.
 */
using System.Collections;
using UnityEngine;
public class RedDeadController : MonoBehaviour
{
    public GameObject redDead;
    public GameObject redDeadIddle;
    public GameObject redDeadScream;
    [Space]
    [Header("Sounds:")]
    public Sound redDeadFxSound;
    public Sound screamFxSound1;
    public Sound screamFxSound2;
    public Sound redDeadAppearSound;

    /// <summary>
    /// The timer counts only while speed is reduced. It resets when speed increases or when the
    /// chaser appears.
    /// </summary>
    public float appearsTimeThreshold = 1.5f;

    private PoeController poeController;
    private Rigidbody2D myRigidbody;
    private float redDeadHorizontalSpeed;

    private Vector2 redDeadSpeedVector;

    private float timerRedDeadAppearing;
    private bool isRedDeadActive;
    private WaitForSeconds redDeadScreamDelay;
    private const float redDeadScreamAnimationLengh = 1.4f;

    public bool IsRedDeadActive
    {
        get
        {
            return isRedDeadActive;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        poeController = FindObjectOfType<PoeController>();
        myRigidbody = GetComponent<Rigidbody2D>();

        if (poeController != null)
        {
            // The speed is read once here, so later changes to playerSpeed do not reach
            // redDeadSpeedVector.
            redDeadHorizontalSpeed = poeController.playerSpeed;
        }
        else
        {
            // Turning the component off stops Update and FixedUpdate, which would otherwise use
            // the null poeController.
            enabled = false;
        }

        // The wait object is cached, so every scream cycle reuses it.
        redDeadScreamDelay = new WaitForSeconds(redDeadScreamAnimationLengh);
        redDeadSpeedVector = new Vector2(redDeadHorizontalSpeed, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isRedDeadActive && poeController.IsSpeedReduced)
        {

            timerRedDeadAppearing += Time.deltaTime;
            if (timerRedDeadAppearing > appearsTimeThreshold)
            {
                ActiveRedDead();
            }
        }

        if (poeController.IsSpeedIncresead)
        {
            timerRedDeadAppearing = 0;
        }

        float length = Mathf.Abs(transform.position.x - poeController.transform.position.x);
        // The chaser is removed once the horizontal gap to the player is more than 3.65 units.
        if (isRedDeadActive && length > 3.65f)
        {
            DeactiveRedDead();
        }
    }

    private void FixedUpdate()
    {
        if (GameManager.Instance.IsGameActive && isRedDeadActive)
        {
            myRigidbody.velocity = redDeadSpeedVector;
        }
        else
        {
            myRigidbody.velocity = Vector2.zero;
        }
    }

    public void ActiveRedDead()
    {
        redDead.SetActive(true);
        SoundManager.Instance.PlayFxSound(redDeadFxSound);
        SoundManager.Instance.PlayFxSound(redDeadAppearSound);
        poeController.poeAnimator.SetTrigger("Lookback");
        timerRedDeadAppearing = 0;

        Vector2 temp = new Vector2(poeController.transform.position.x - 5, 1);
        // The chaser starts 2 units behind the player at a height of 1. For example, a player at
        // x=10 gives x = 10 - 5 + 3 = 8, which is inside the removal distance.
        Vector2 startingPosition = temp + new Vector2(3, 0);

        transform.position = startingPosition;
        // One scream cycle at a time: an earlier one still looping is replaced.
        StopAllCoroutines();
        redDeadScream.SetActive(false);
        redDeadIddle.SetActive(true);
        StartCoroutine(ShowDeadScreamCoroutine(Random.Range(2f, 4f)));

        isRedDeadActive = true;
    }

    private void DeactiveRedDead()
    {
        redDead.SetActive(false);
        timerRedDeadAppearing = 0;
        SoundManager.Instance.StopFxSound(redDeadFxSound);
        poeController.poeAnimator.SetTrigger("Lookback");
        isRedDeadActive = false;
    }

    IEnumerator ShowDeadScreamCoroutine(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);
        // The sound plays only while the chaser is active, but the scream object is still swapped
        // in either way.
        if (isRedDeadActive)
        {
            SoundManager.Instance.PlayRandomFxSound(new Sound[] { screamFxSound1, screamFxSound2 });
        }
        redDeadIddle.SetActive(false);
        redDeadScream.SetActive(true);

        StartCoroutine(HideDeadScreamCoroutine());
    }

    IEnumerator HideDeadScreamCoroutine()
    {
        yield return redDeadScreamDelay;
        redDeadScream.SetActive(false);
        redDeadIddle.SetActive(true);

        // The cycle ends when the game stops; otherwise the next scream comes 4 to 8 seconds
        // later.
        if (GameManager.Instance.IsGameActive)
        {
            StartCoroutine(ShowDeadScreamCoroutine(Random.Range(4f, 8f)));
        }
    }
}
