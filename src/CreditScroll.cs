/*
 * Scrolls the credits upward and plays menu music. It returns to the main menu once the bottom
 * text passes y = 8 or Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditScroll : MonoBehaviour
{
    public GameObject bottomText;
    [SerializeField] float divider;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("StartCredits", 0.01f);
    }

    // Update is called once per frame
    void Update()
    {
        // A larger divider scrolls more slowly: a divider of 2 moves half a unit per second.
        transform.position += Vector3.up * Time.deltaTime / divider;

        if (bottomText.transform.position.y >= 8)
        {
            LoadMenu();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LoadMenu();
        }
    }

    private void StartCredits()
    {
        FindObjectOfType<AudioManager>().PlaySound("MenuMusic1");
    }

    private void LoadMenu()
    {
        FindObjectOfType<AudioManager>().StopSound("MenuMusic1");
        SceneManager.LoadScene("MainMenu");
    }
}
