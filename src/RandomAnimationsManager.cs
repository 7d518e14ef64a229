/*
 * After a random delay of up to two seconds, it keeps activating one randomly chosen animation
 * item per cycle, and the coroutine restarts itself after each wait.
 */
using UnityEngine;
using System.Collections;

public class RandomAnimationsManager : MonoBehaviour
{
    public GameObject[] animationItems;

    [Range(0f, 4f)]
    public float minTimeToAppear = 2f;
    [Range(4f, 10f)]
    public float maxTimeToAppear = 4f;

    void Start()
    {
        Invoke("StarToShowAnimationItem", Random.Range(0f, 2f));
    }

    private void StarToShowAnimationItem()
    {
        StartCoroutine(ShowAnimationItemCoroutine(Random.Range(2f, 4f)));
    }

    private IEnumerator ShowAnimationItemCoroutine(float timeToAppear)
    {
        // An item is shown only while the game is active, but the cycle keeps running, each wait
        // falling between minTimeToAppear and maxTimeToAppear.
        if (GameManager.Instance.IsGameActive)
        {
            int animationIndex = Random.Range(0, animationItems.Length);
            animationItems[animationIndex].SetActive(true);
        }
        yield return new WaitForSeconds(timeToAppear);
        StartCoroutine(ShowAnimationItemCoroutine(Random.Range(minTimeToAppear, maxTimeToAppear)));
    }
}
