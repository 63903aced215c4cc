/*
 * Binds the options menu controls to live engine settings. Start hands the controls to the
 * gameOptions component on gameManager. It also sets each control from the current quality level,
 * volume, fullscreen flag, tooltip state and screen size. After that, Update applies the controls
 * every frame: the tooltip toggle goes to tooltipManager and PlayerPrefs, the quality field to
 * QualitySettings and the window toggle to Screen.fullScreen. The volume slider is refreshed from
 * AudioListener, while UI callbacks change the quality field, volume, resolution and panel
 * visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class optionsObjects : MonoBehaviour
{
    /// <summary>
    /// Quality index from 0 to 5; Update maps it to a QualityLevel each frame.
    /// </summary>
    public float quality;
    public GameObject qualitySlider;
    public GameObject audioSlider;
    public GameObject windowToggle;
    public GameObject tipToggle;
    public GameObject resPanel;

    private gameOptions options;

    // Use this for initialization
    void Start()
    {
        options = GameObject.Find("gameManager").GetComponent<gameOptions>();
        // The field starts from the stored options value, while the slider below reflects the
        // level that is actually active.
        quality = options.quality;
        options.qualitySlider = qualitySlider;
        options.audioSlider = audioSlider;
        options.windowToggle = windowToggle;
        options.resPanel = resPanel;

        // Map the active level to slider steps 0 to 5; any other level reads as 5.
        if (QualitySettings.currentLevel == QualityLevel.Fastest)
        {
            qualitySlider.GetComponent<Slider>().value = 0f;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Fast)
        {
            qualitySlider.GetComponent<Slider>().value = 1f;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Simple)
        {
            qualitySlider.GetComponent<Slider>().value = 2f;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Good)
        {
            qualitySlider.GetComponent<Slider>().value = 3f;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Beautiful)
        {
            qualitySlider.GetComponent<Slider>().value = 4f;
        }
        else
        {
            qualitySlider.GetComponent<Slider>().value = 5f;
        }

        audioSlider.GetComponent<Slider>().value = AudioListener.volume;

        if(Screen.fullScreen)
        {
            windowToggle.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            windowToggle.GetComponent<Toggle>().isOn = false;
        }

        if(options.gameObject.GetComponent<tooltipManager>().tooltipsEnabled)
        {
            tipToggle.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            tipToggle.GetComponent<Toggle>().isOn = false;
        }

        //update resolution label
        resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = Screen.width.ToString() + " x " + Screen.height.ToString();

    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame, so the tooltip state and its PlayerPrefs key always follow the
        // toggle; the two values written tell on from off.
        if (tipToggle.GetComponent<Toggle>().isOn)
        {
            options.gameObject.GetComponent<tooltipManager>().tooltipsEnabled = true;
            PlayerPrefs.SetInt("toggleTips", 142);
        }
        else
        {
            options.gameObject.GetComponent<tooltipManager>().tooltipsEnabled = false;
            PlayerPrefs.SetInt("toggleTips", 123);
        }

        // Volume is read back each frame, so the slider tracks changes made through audioLevel or
        // elsewhere.
        if(audioSlider)
        {
            audioSlider.GetComponent<Slider>().value = AudioListener.volume;
        }
            

        // Values 0 to 4 select the matching level; any other value, including 5 or a fraction,
        // selects Fantastic.
        if(quality == 0)
        {
            QualitySettings.currentLevel = QualityLevel.Fastest;
        }
        else if (quality == 1)
        {
            QualitySettings.currentLevel = QualityLevel.Fast;
        }
        else if (quality == 2)
        {
            QualitySettings.currentLevel = QualityLevel.Simple;
        }
        else if (quality == 3)
        {
            QualitySettings.currentLevel = QualityLevel.Good;
        }
        else if (quality == 4)
        {
            QualitySettings.currentLevel = QualityLevel.Beautiful;
        }
        else
        {
            QualitySettings.currentLevel = QualityLevel.Fantastic;
        }

        // Fullscreen follows the toggle every frame while the toggle exists.
        if(windowToggle)
        {
            if (windowToggle.GetComponent<Toggle>().isOn)
            {
                Screen.fullScreen = true;
            }
            else
            {
                Screen.fullScreen = false;
            }

                
        }

    }

    /// <summary>
    /// Stores the index only; the next Update applies it.
    /// </summary>
    public void changeQuality(float qualityIndex)
    {
        quality = qualityIndex;
    }

    /// <summary>
    /// Sets the global listener volume, which the next Update copies back into the slider.
    /// </summary>
    public void audioLevel(float level)
    {
        AudioListener.volume = level;
    }

    public void toggleResolutionPanel()
    {
        // Flips the resolution panel's visibility.
        if(resPanel.GetActive())
        {
            resPanel.SetActive(false);
        }
        else
        {
            resPanel.SetActive(true);
        }
    }

    public void toggleTips()
    {
        options.transform.GetComponent<tooltipManager>().toggleTips();
    }

    /// <summary>
    /// Accepts the seven listed "WxH" strings, applies the size while keeping the current
    /// fullscreen mode and updates the label. An unmatched string changes nothing, but the panel is
    /// still toggled, so any pick closes an open panel.
    /// </summary>
    public void setResolution(string res)
    {
        if(res == "960x540")
        {
            Screen.SetResolution(960, 540, Screen.fullScreen);
            resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = 960.ToString() + " x " + 540.ToString();
        }
        else if (res == "1280x720")
        {
            Screen.SetResolution(1280, 720, Screen.fullScreen);
            resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = 1280.ToString() + " x " + 720.ToString();
        }
        else if (res == "1280x800")
        {
            Screen.SetResolution(1280, 800, Screen.fullScreen);
            resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = 1280.ToString() + " x " + 800.ToString();
        }
        else if (res == "1366x768")
        {
            Screen.SetResolution(1366, 768, Screen.fullScreen);
            resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = 1366.ToString() + " x " + 768.ToString();
        }
        else if (res == "1440x900")
        {
            Screen.SetResolution(1440, 900, Screen.fullScreen);
            resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = 1440.ToString() + " x " + 900.ToString();
        }
        else if (res == "1600x900")
        {
            Screen.SetResolution(1600, 900, Screen.fullScreen);
            resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = 1600.ToString() + " x " + 900.ToString();
        }
        else if (res == "1920x1080")
        {
            Screen.SetResolution(1920, 1080, Screen.fullScreen);
            resPanel.transform.parent.GetChild(0).GetComponent<Text>().text = 1920.ToString() + " x " + 1080.ToString();
        }

        toggleResolutionPanel();
    }


}
