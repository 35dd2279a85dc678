/*
 * Runs the menu, intro, game start and end screens. StartTutorial starts a staged intro that
 * Update plays out: the sky sprite fades in over 2 s, the opening text types out, the text fades
 * over 4 s, and then StartGame shows the game UI and catapults. StartGame also enables
 * ResourceData, WarriorSpawn and BarManagement. WinGame and LoseGame disable those three
 * components, set the end message and flag the outcome. Update then slows time while fading the
 * end panel in.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuControl : MonoBehaviour
{

    public GameObject panicBar;
    public GameObject warBar;
    public GameObject Texts;
    public GameObject indicators;
    public GameObject IncrementDecrement;

    public GameObject catapultManager;
    public GameObject catapultManager2;

    public GameObject backgroundSky;

    public Text tutText;
    public GameObject WinLosePanel;
    public GameObject menuButtons;

    private float alpha;
    private float time;


    private float keyTimeCount;

    public GameObject logo;

    /// <summary>
    /// While the tutorial runs, Update plays the first stage whose flag is still false, one stage
    /// per frame.
    /// </summary>
    private bool tutorialActive = false;
    private bool tutLevel1 = false;
    private bool tutLevel2 = false;
    private bool tutLevel3 = false;
    private bool tutLevel4 = false;

    string openingText = "Your town is under siege. Let christ be your helmet, let the cross on your unfailing protection. Your breastplate should be the knowledge of God himself has given you. Take up the sword of the spirit and let your heart be an altar.\n\n                                                                   Siege of GGJ 1135(A.D.) / Swadia\n\n                                                                                                     King Harlaus";
    /// <summary>
    /// Index of the next opening character to type.
    /// </summary>
    int i = 0;
    float keyTimeLength = 0.02f;

    bool win = false;
    bool lose = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void StartGame()
    {
        panicBar.SetActive(true);
        warBar.SetActive(true);
        Texts.SetActive(true);
        indicators.SetActive(true);
        IncrementDecrement.SetActive(true);
        catapultManager.SetActive(true);
        catapultManager2.SetActive(true);

        GetComponent<ResourceData>().enabled = true;
        GetComponent<WarriorSpawn>().enabled = true;
        GetComponent<BarManagement>().enabled = true;

        tutText.gameObject.SetActive(false);
    }

    public void StartTutorial()
    {
        tutorialActive = true;
        // Start time of the current fade; it is reset when typing ends so the text fade starts
        // from zero.
        time = Time.time;
        tutText.gameObject.SetActive(true);
        menuButtons.SetActive(false);
        logo.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    void Update()
    {
        if (tutorialActive)
        {
            if (!tutLevel1)
            {
                // After 1 s alpha is 127.5 and rounds to 128; from 2 s it clamps at 255.
                alpha = (Time.time - time) / 2 * 255;
                if (alpha >= 255)
                {
                    alpha = 255;
                    tutLevel1 = true;
                }
                Color color = new Color32(255, 255, 255, (byte)Mathf.RoundToInt(alpha));
                backgroundSky.GetComponent<SpriteRenderer>().color = color;
            }
            else if (!tutLevel2)
            {
                keyTimeCount += Time.deltaTime;

                // At most one character is added per frame, so the text types more slowly below 50
                // frames per second.
                if (keyTimeCount >= keyTimeLength)
                {
                    keyTimeCount -= keyTimeLength;
                    tutText.text += openingText[i];
                    i++;
                }
                
                // Checked after the increment, so openingText is never indexed past its end.
                if (i == openingText.Length)
                {
                    tutLevel2 = true;
                    time = Time.time;
                }
                
            }
            else if (!tutLevel3)
            {
                // A 4 s linear fade: after 1 s alpha is 191.25, and it clamps at 0.
                alpha = (4 - (Time.time - time)) / 4 * 255;
                if (alpha <= 0)
                {
                    alpha = 0;
                    tutLevel3 = true;
                }
                Color color = new Color32(255, 255, 255, (byte)Mathf.RoundToInt(alpha));
                tutText.color = color;
            }
            else if (!tutLevel4)
            {
                tutorialActive = false;
                StartGame();
            }
        }

        if (win || lose)
        {
            // Time.deltaTime is itself scaled by timeScale, so each step shrinks. Time slows
            // roughly exponentially, to about 37% speed after one real second, while alpha climbs
            // toward 255.
            Time.timeScale -= Time.deltaTime;
            alpha = (1 - Time.timeScale) * 255;
            // Keeps the panel's RGB and replaces only its alpha; the text below is treated the
            // same way.
            Color newColor = new Color32((byte)(WinLosePanel.GetComponent<Image>().color.r * 255f), (byte)(WinLosePanel.GetComponent<Image>().color.g * 255f), (byte)(WinLosePanel.GetComponent<Image>().color.b * 255f), (byte)Mathf.RoundToInt(alpha));
            WinLosePanel.GetComponent<Image>().color = newColor;

            newColor = new Color32((byte)(WinLosePanel.transform.GetChild(0).GetComponent<Text>().color.r * 255f), (byte)(WinLosePanel.transform.GetChild(0).GetComponent<Text>().color.g * 255f), (byte)(WinLosePanel.transform.GetChild(0).GetComponent<Text>().color.b * 255f), (byte)Mathf.RoundToInt(alpha));
            WinLosePanel.transform.GetChild(0).GetComponent<Text>().color = newColor;

        }
    }

    public void WinGame()
    {
        GetComponent<BarManagement>().enabled = false;
        GetComponent<ResourceData>().enabled = false;
        GetComponent<WarriorSpawn>().enabled = false;
        win = true;
        // Win shows a white panel, and lose shows a black one; both start fully transparent.
        WinLosePanel.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        WinLosePanel.transform.GetChild(0).GetComponent<Text>().text = "You survived!";
        WinLosePanel.SetActive(true);
    }

    public void LoseGame(int x)
    {
        GetComponent<BarManagement>().enabled = false;
        GetComponent<ResourceData>().enabled = false;
        GetComponent<WarriorSpawn>().enabled = false;

        lose = true;
        // BarManagement passes 0 when the war bar empties and 1 when panic fills; any other value
        // keeps the existing text.
        if(x == 0)
        {
            WinLosePanel.transform.GetChild(0).GetComponent<Text>().text = "You have lost the war.";
        }

        else if(x == 1)
        {
            WinLosePanel.transform.GetChild(0).GetComponent<Text>().text = "You have lost your control!\n\n\n\nCredits\n\n\nAlex Doe\nSam Roe\nKim Poe\nLee Moe";
        }


        WinLosePanel.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
        WinLosePanel.transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 0);
        WinLosePanel.SetActive(true);

    }

}
