/*
 * Gives each letter a random tilt and handles what its trigger touches: buildings lift it, the
 * player collects it while the game is active, and the cleaner removes it. Collecting or cleaning
 * deactivates the letter and asks the generator for the next one.
 */
using UnityEngine;

public class LetterSettings : MonoBehaviour
{
    public TextMesh textMesh;
    public Sound itemSound;

    private void Start()
    {
        SetRotation();
    }

    private void SetRotation()
    {
        // GetComponentInChildren checks this object first, so this is the letter's own transform.
        // Start runs once per object, so a pooled letter keeps its first tilt.
        var letterTransform = GetComponentInChildren<Transform>();
        // Random.Range(0, 3) gives 0, 1 or 2, so tilts of -10, 10 and 0 degrees each have a
        // one-in-three chance.
        switch (Random.Range(0, 3))
        {
            case 0:
                letterTransform.rotation = Quaternion.Euler(0, 0, -10);
                break;
            case 1:
                letterTransform.rotation = Quaternion.Euler(0, 0, 10);
                break;
            default:
                letterTransform.rotation = Quaternion.Euler(0, 0, 0);
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Building"))
        {
            this.transform.position = new Vector3(transform.position.x, LevelItemsGenerator.Instance.letterVerticalSlots[0], transform.position.z);
        }
        if (GameManager.Instance.IsGameActive && collision.CompareTag("Player"))
        {
            // The effect and sound play only for a letter the word manager accepts; the letter is
            // removed either way.
            bool letterFound = WordManager.Instance.CheckLetter(textMesh.text);
            if (letterFound)
            {
                PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.pickupLetterPrefab, transform.position);
                SoundManager.Instance.PlayFxSound(itemSound);
            }
            // Preguntamos nuevamente si el Laudano está activo, para que no se muestre como rojo si se agarró la letra faltante. 
            if (GameManager.Instance.IsLaudanoActive) {
                // Each active letter's color is fetched from the word manager again, after the
                // check above, so the colors reflect the letter just taken.
                GameObject[] currentLetters = GameObject.FindGameObjectsWithTag("Letter");
                for (int i = 0; i < currentLetters.Length; i++) {
                    TextMesh thisText = currentLetters[i].GetComponentInChildren<TextMesh>();
                    thisText.color = WordManager.Instance.GetLetterColor(thisText.text);
                }
            }
            this.gameObject.SetActive(false);
            LevelItemsGenerator.Instance.SpawnNextLetter();
        }
        if (collision.CompareTag("Cleaner"))
        {
            this.gameObject.SetActive(false);
            LevelItemsGenerator.Instance.SpawnNextLetter();
        }
    }
}
