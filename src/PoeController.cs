using System.Collections;
using UnityEngine;

/// <summary>
/// Handles the controller actions of Player in game.
/// </summary>
public class PoeController : MonoBehaviour {

    #region "==Physics Parameters==" 

    [Header("Physics Parameters:")]
    [Space()]
    public float playerSpeed = 4;
    public float playerUpForce = 10;
    public float maxVerticalSpeed = 5;
    public float minVerticalSpeed = -5;

    #endregion



    #region "==PowerUps Parameters==" 

    [Space]
    [Header("PowerUps Effects Duration:")]
    public float laudanoEffectLength = 10;
    public float inkEffectLength = 3;
    public float invertedGravityLength = 5;
    public bool IsSpeedReduced {
        get { return isSpeedReduced; }
    }
    public bool IsInvertedSpeedActive {
        get { return isInvertedSpeedActive; }
    }
    public bool IsSpeedIncresead {
        get { return isSpeedIncreased; }
    }

    private bool isInvertedSpeedActive;
    private bool isSpeedReduced;
    private bool isSpeedIncreased;

    [Space]
    [Header("Animation and Effects:")]
    public GameObject dizzyHead;    
    public GameObject greenLaudano;
    public GameObject dizzyCanvas;
    public GameObject featherSmoke;

    #endregion



    #region "==Controller Parameters==" 

    //Rigidbody:
    private Rigidbody2D myRigidbody;

    //Forces;
    private Vector2 playerUpForceVector;
    private Vector2 playerInvertedSpeedVector;

    //Delays:
    private WaitForSeconds laudanoDelay;
    private WaitForSeconds inkDelay;
    private WaitForSeconds invertedGravityDelay;

    //Physics behaviors:
    private float percentSpeedToIncreaseAndReduce;
    private float defaultGravityScale;
    private CameraController cameraController;
    private float defaultSpeed;

    //Animators:
    public Animator poeContentAnimator;
    public Animator poeAnimator;

    //Sounds:
    [Space]
    [Header("Sounds:")]
    public Sound deathPoeSound;

    #endregion



    #region "==Player Sounds==" 

    private AudioSource poeAudioSource;
    public AudioClip poeUpSound;

    #endregion



    #region "==Control Variables==" 

    private bool isMovingUp;
    private bool gravityStarted;

    #endregion
    



    //Initialize attributes:
    void Awake() {

        //Gets Rigidbody2D component:
        myRigidbody = GetComponent<Rigidbody2D>();

        //Get audio sources:
        poeAudioSource = GetComponent<AudioSource>();

        //Gets the current Camera controller on scene:
        cameraController = FindObjectOfType<CameraController>();
    }

    //Initializes parameters:
    void Start() {

        //Saves original speed value:
        defaultSpeed = playerSpeed;

        //Initializes forces:
        playerUpForceVector = new Vector2(0f, playerUpForce);
        // The opposing force is applied while inverted, alongside the upward force, and cancels
        // it.
        playerInvertedSpeedVector = new Vector2(0f, -playerUpForce);

        //Initializes delays:
        laudanoDelay = new WaitForSeconds(laudanoEffectLength);
        inkDelay = new WaitForSeconds(inkEffectLength);
        invertedGravityDelay = new WaitForSeconds(invertedGravityLength);

        //Initializes speed variation parameters:
        percentSpeedToIncreaseAndReduce = playerSpeed * 0.15f;
        defaultGravityScale = myRigidbody.gravityScale;

        //Initializes the player gravity scale:
        myRigidbody.gravityScale = 0;

    }

    //Gets the player input to set when is moving up:
    void Update () {

        //If game is active and is running on scene:
        if (GameManager.Instance.IsGameActive && Time.timeScale != 0) {        

            if (Input.GetMouseButton(0)) {

                //Plays the Up sound:
                if ((poeAudioSource.isPlaying == false) && (isSpeedReduced == false)) {
                    poeAudioSource.clip = poeUpSound;
                    poeAudioSource.Play();
                }

                isMovingUp = true;

            }
            else {
                isMovingUp = false;
            }
        }
    }

    //Performs the physical actions of player:
    void FixedUpdate() {

        //If game is running and unfrozen:
        if (GameManager.Instance.IsGameActive) {

            //Starts to receive gravity when player touches the screen for the first time:
            if (!gravityStarted) {
                gravityStarted = true;
                myRigidbody.gravityScale = defaultGravityScale;
            }

            if (isMovingUp) {

                // Gravity is switched off while rising, so the upward force alone sets the climb.
                myRigidbody.gravityScale = 0;

                //Adds upward force to player:
                myRigidbody.AddForce(playerUpForceVector);

                //If Inverted Speed is active, preforms the inverted movement over Y axis:
                if (isInvertedSpeedActive) {

                    //Restarts the gravity if inverted speed is active:
                    myRigidbody.gravityScale = defaultGravityScale;
                    myRigidbody.AddForce(playerInvertedSpeedVector, ForceMode2D.Force);

                    //Player go down animation:
                    poeContentAnimator.SetBool("Up", false);
                    poeAnimator.SetBool("Up", false);
                }
                else {
                    poeContentAnimator.SetBool("Up", true);
                    poeAnimator.SetBool("Up", true);
                }

                //Turn on smoke when is moving up:
                featherSmoke.SetActive(true);
            }
            else {

                myRigidbody.gravityScale = defaultGravityScale;

                //Inverted player behavior when pressed left mouse button and no touched the UI buttons
                if (isInvertedSpeedActive) {

                    // Negative gravity makes the player drift upward when the input is released
                    // during the inverted effect.
                    myRigidbody.gravityScale = -defaultGravityScale;

                    //Player go up animation:
                    poeContentAnimator.SetBool("Up", true);
                    poeAnimator.SetBool("Up", true);

                }
                else {
                    poeContentAnimator.SetBool("Up", false);
                    poeAnimator.SetBool("Up", false);
                }

                //Turn off smoke when is not moving up:
                featherSmoke.SetActive(false);
            }

            //Updates player speed if needed:
            myRigidbody.velocity = new Vector2(playerSpeed, myRigidbody.velocity.y);
                        
            //Gets a reference to player to see vertical velocity
            Vector2 currentVelocity = myRigidbody.velocity;

            //Limits max vertical velocity of player:
            if (myRigidbody.velocity.y > maxVerticalSpeed) {
                // x is reset as well, because currentVelocity was read after the speed assignment
                // and has to write back the same speed.
                currentVelocity.x = playerSpeed;
                currentVelocity.y = maxVerticalSpeed;
                myRigidbody.velocity = currentVelocity;
            }

            //Limits minimun vertical velocity of player:
            if (myRigidbody.velocity.y < minVerticalSpeed) {
                currentVelocity.x = playerSpeed;
                currentVelocity.y = minVerticalSpeed;
                myRigidbody.velocity = currentVelocity;
            }
        }
    }

    //Detects when player enters in powerups collider:
    void OnTriggerEnter2D(Collider2D collision) {

        //If game is actived:
        if (GameManager.Instance.IsGameActive) {

            //If is Laudano already activated:
            if (collision.gameObject.CompareTag("Laudano")) {
                ActivateLaudano();
                PlayerStatsManager.Instance.CollectLaudano();
            }

            //If is the ink:
            if (collision.gameObject.CompareTag("InkBottle")) {
                ActivateIncreasedSpeed();
                PlayerStatsManager.Instance.CollectInk();
            }

            //If is Toxic Bubble:
            if (collision.gameObject.CompareTag("ToxicBubble")) {
                ActivateInvertedSpeed(); 
            }

            //If is Speed Reducer:
            if (collision.gameObject.CompareTag("SpeedReducer")) {
                ActivateReducedSpeed();
            }

            //If player touch Fish item:
            if (collision.gameObject.CompareTag("Fish")) {
                PlayerStatsManager.Instance.CollectFishInCurrentChapter();
            }

            //If player touch MineBomb, Red Dead monster or the Boss Trap:
            if (collision.gameObject.CompareTag("Mine") ||
                collision.gameObject.CompareTag("RedDead") ||
                collision.gameObject.CompareTag("BossTrap")) {

                DeathPoe();
            }
        }
    }

    //Detects when player collide with something:
    void OnCollisionEnter2D(Collision2D collision) {

        //If is kinect to buildings on top and bottom:
        if (GameManager.Instance.IsGameActive) {
            if (collision.gameObject.CompareTag("Building")) {
                DeathPoe();
            }
        }        
    }

    //Detects taht player has left trigger:
    private void OnTriggerExit2D(Collider2D collision) {

        //If is Speed Reducer:
        if (collision.gameObject.CompareTag("SpeedReducer")) {
            DeactivateReducedSpeed();
        }
    }

    //Performs death effects and sets game over state:
    private void DeathPoe() {      

        //Plays MineDeath sound:
        SoundManager.Instance.PlayFxSound(deathPoeSound);

        //Spawns dieing effect based on current chapter:
        if (ItemsPoolManager.Instance != null) {
            PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.deathPoePrefab, transform.position);
        }
        else {
            PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.deathPoePrefab, transform.position);
        }

        //Sets Poe as diying:
        gameObject.SetActive(false);

        //Activates game over in spawn manager:
        GameManager.Instance.IsGameActive = false;
    }

    //Increased speed power up:
    private void ActivateIncreasedSpeed() {
        if (!isSpeedIncreased) {
            StartCoroutine(ActivateIncreasedSpeedCoroutine());
        }
    }

    //Reduced speed power up:
    private void ActivateReducedSpeed() {
        // A slowdown is ignored while the ink boost is running, so the two effects never stack.
        if (!isSpeedReduced && !isSpeedIncreased) {

            //Animates the reduced speed walk cycle:
            poeAnimator.SetBool("LowSpeed", true);

            //Sets the speed reducing:
            isSpeedReduced = true;
            cameraController.ReduceSpeedCamera();
            playerSpeed -= percentSpeedToIncreaseAndReduce;            
        }
    }

    //Desactivates the reduced speed power up:
    private void DeactivateReducedSpeed() {
        if (isSpeedReduced) {

            //Disables the reduced speed walk cycle:
            poeAnimator.SetBool("LowSpeed", false);

            //Disables the speed reducing:
            isSpeedReduced = false;

            // Leaving the slow zone restores the boost speed if the boost began after the
            // slowdown.
            if (isSpeedIncreased) {
                playerSpeed = defaultSpeed + percentSpeedToIncreaseAndReduce;
                cameraController.IncreaseSpeedCamera();
            }
            else {
                playerSpeed = defaultSpeed;
                cameraController.ResetSpeedCamera();
            }
        }
    }    

    //Laudano power down:
    private void ActivateLaudano() {
        //If is not active yet, activates Laudano power:
        if (GameManager.Instance.IsLaudanoActive == false) {
            // Pickups during an active Laudano effect neither extend nor restart it.
            StartCoroutine(ActivateLaudanoCoroutine());
        }       
    }

    //Inverted power down:
    public void ActivateInvertedSpeed() {
        //If is not active yet, activates Inverted power:
        if (isInvertedSpeedActive == false) {
            StartCoroutine(ActivateInvertedSpeedCoroutine());
        }
    }

    //Performs inverted gravity effects:
    IEnumerator ActivateInvertedSpeedCoroutine() {

        //Activates the PowerUP:
        isInvertedSpeedActive = true;

        //Turn on the head effect:
        dizzyHead.SetActive(true);

        //Turn on the dizzy effect:
        if (dizzyCanvas != null) {
            dizzyCanvas.SetActive(true);
        }

        //Sets the inverted speed:
        myRigidbody.gravityScale = -defaultGravityScale;

        //Waits until all changes done.
        yield return invertedGravityDelay;

        //Returns to normal:
        isInvertedSpeedActive = false;

        //Turns off the head effect:
        dizzyHead.SetActive(false);

        //Turn off the dizzy effect:
        if (dizzyCanvas != null) {
            dizzyCanvas.SetActive(false);
        }

        //Sets the normal gravity to player:
        myRigidbody.gravityScale = defaultGravityScale;
    }

    //Performs increased speed effects
    IEnumerator ActivateIncreasedSpeedCoroutine() {

        //Activates the PowerUP:
        isSpeedIncreased = true;

        //Boost player color to indicates the increased speed:
        poeAnimator.SetTrigger("Boost");

        //Increases speed values:
        cameraController.IncreaseSpeedCamera();
        playerSpeed += percentSpeedToIncreaseAndReduce;

        //Waits until all changes done.
        yield return inkDelay;

        //Returns to normal:
        isSpeedIncreased = false;  
        // Inside a slow zone the slowdown takes over again.
        if (isSpeedReduced) {
            cameraController.ReduceSpeedCamera();
            playerSpeed = defaultSpeed - percentSpeedToIncreaseAndReduce;
        }
        else {
            cameraController.ResetSpeedCamera();
            playerSpeed = defaultSpeed;
        }
    }

    //Performs Laudano effects:
    IEnumerator ActivateLaudanoCoroutine() {

        //Activates the PowerUP:
        GameManager.Instance.IsLaudanoActive = true;

        //Turns on the faintness effect:
        greenLaudano.SetActive(true);

        //Gets all of current letters to change and sets a specific color for each:
        GameObject[] currentLetters = GameObject.FindGameObjectsWithTag("Letter");
        for (int i = 0; i < currentLetters.Length; i++) {
            TextMesh letterText = currentLetters[i].GetComponentInChildren<TextMesh>();
            letterText.color = WordManager.Instance.GetLetterColor(letterText.text);
        }

        //Waits until all changes done.
        yield return laudanoDelay;

        //Disables Laudano effects:
        GameManager.Instance.IsLaudanoActive = false;
        greenLaudano.SetActive(false);

        //Turn all visible letters on screen to white color:
        currentLetters = GameObject.FindGameObjectsWithTag("Letter");
        for (int i = 0; i < currentLetters.Length; i++) {
            currentLetters[i].GetComponentInChildren<TextMesh>().color = Color.white;
        }
    }
}
