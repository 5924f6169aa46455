/*
 * Runs the app's page flow around the AR camera. Start loads the saved tutorial flag and wires the
 * buttons and toggles under each page to handlers that switch on the sender's object name. It then
 * hides every page, stops AR and fades in the animation list, with the tutorial on top if it has
 * not been shown. Moves between the list, the AR scan page and the fixed augmentation page are
 * chained through the completion callbacks of SJUtility.ShowUI and the world camera's ShowWorld,
 * so each step starts only after the previous transition ends. The registration form fills the
 * account manager's user data and submits it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DORDETEC.HK;
using Vuforia;

namespace DORDETEC.HK
{
/// <summary>
/// Holds the one value that Serialize and Deserialize exchange with CanvasManager.dat; the file
/// stores only that bool, written by BinaryWriter, not this object.
/// </summary>
[Serializable]
class CanvasManagerData
{
    public bool tutorialHasShown;
}

public class CanvasManager : MonoBehaviour
{
    [SerializeField] GameObject ARScanPage = null;
    [SerializeField] GameObject tutorialPage = null;
    [SerializeField] GameObject homeButtonGameObject = null;
    [SerializeField] GameObject worldCamera = null;
    [SerializeField] GameObject backgroundCamera = null;
    [SerializeField] GameObject arBackgroundPlane = null;
    [SerializeField] GameObject fixedAugmentationPage = null;
    [SerializeField] GameObject animationListButtonGroup = null;
    [SerializeField] GameObject registerPage = null;
    [SerializeField] GameObject ticketPage = null;
    [SerializeField] GameObject modalLanguageSelection = null;
    /// <summary>
    /// At most one of these two is turned on, by LocalizeGameObjects, according to the current
    /// language.
    /// </summary>
    [SerializeField] GameObject cityScapeLeeterKR = null;
    [SerializeField] GameObject cityScapeLeeterEN = null;
    [SerializeField] AugmentationManager augmentationManager = null;
    [SerializeField] Text toastText = null;
    [SerializeField] AudioManager audioManager = null;
    [SerializeField] AccountSystemManager accountSystemManager = null;
    [SerializeField] RegisterFormElements registerFormElements = null;

    IEnumerator animationdButtonCoroutine = null;
    /// <summary>
    /// Set by OnTrackingFound and cleared whenever the fixed augmentation page closes; it is null
    /// when a scene was opened from the list.
    /// </summary>
    ARTrackableEventHandler arTrackableEventHandler = null;

    /// <summary>
    /// True while the fixed augmentation page is up; in manual mode it stays true after closing
    /// until the list page has faded back in.
    /// </summary>
    bool mIsfixedAugmentationPageOpen = false;
    public bool isfixedAugmentationPageOpen { get { return mIsfixedAugmentationPageOpen; } }

    /// <summary>
    /// Keeps the running toast so that a new toast can stop it before starting.
    /// </summary>
    IEnumerator toastCoroutine = null;

    /// <summary>
    /// Loaded by Deserialize in Start and written back in OnApplicationQuit and when the app goes to
    /// the background, where a phone may end it without that callback.
    /// </summary>
    public bool tutorialHasShown { get; set; }

    /// <summary>
    /// Each flag is set when a handler starts a transition and cleared in that transition's last
    /// callback, so taps made during the fade are ignored.
    /// </summary>
    bool isHomeButtonTransitioning = false;
    bool isButtonEventHandling = false;

    public GameObject animationListPage;

    /// <summary>
    /// These must equal the language names that I2 Localization reports, because
    /// LocalizeGameObjects compares against them and the language buttons assign them.
    /// </summary>
    public const string KOREAN_LANG = "Korean";
    public const string ENGLISH_US_LANG = "English (United States)";

    /// <summary>
    /// For any language other than these two, both objects are left as they are.
    /// </summary>
    void LocalizeGameObjects()
    {
        if (LocalizationManager.CurrentLanguage.Equals(KOREAN_LANG))
        {
            cityScapeLeeterKR.SetActive(true);
            cityScapeLeeterEN.SetActive(false);
        }
        else if (LocalizationManager.CurrentLanguage.Equals(ENGLISH_US_LANG))
        {
            cityScapeLeeterKR.SetActive(false);
            cityScapeLeeterEN.SetActive(true);
        }
    }


    void Start()
    {
        // Read static and dynamic variables from serialized data
        Deserialize();

        // Deserialize has to run first, because the tutorial check in the fade-in callback below
        // reads the loaded flag.
        LocalizeGameObjects();

        #region Page button event assignments

        // AnimationList Page Button events handling
        var buttonGroup = animationListPage.GetComponentsInChildren<Button>(true);
        // Inactive buttons are included (the true argument), so buttons that are hidden at start
        // still get a listener.
        foreach (var button in buttonGroup)
        {
            var temp = button;
            button.onClick.AddListener(() => OnClickAnimationListPageButton(temp));
        }

        var homeButton = homeButtonGameObject.GetComponent<Button>();
        homeButton.onClick.AddListener(() => OnClickHomeButton(homeButton));

        var group = fixedAugmentationPage.GetComponentsInChildren<Button>(true);
        foreach (var button in group)
        {
            var temp = button;
            button.onClick.AddListener(() => OnClickfixedAugmentationPageButton(temp));
        }

        foreach (var button in registerPage.GetComponentsInChildren<Button>(true))
        {
            var temp = button;
            button.onClick.AddListener(() => OnClickRegisterPageButton(temp));
        }

        // onValueChanged fires both when a toggle turns on and when it turns off, and the handlers
        // ignore the new value.
        foreach (var toggle in registerFormElements.age.GetComponentsInChildren<Toggle>(true))
        {
            var temp = toggle;
            toggle.onValueChanged.AddListener((bool sender) => OnValueChangedAgeToggles(temp));
        }

        foreach (var toggle in registerFormElements.gender.GetComponentsInChildren<Toggle>(true))
        {
            var temp = toggle;
            toggle.onValueChanged.AddListener((bool sender) => OnValueChangedGenderToggles(temp));
        }

        foreach (var toggle in registerFormElements.interest.GetComponentsInChildren<Toggle>(true))
        {
            var temp = toggle;
            toggle.onValueChanged.AddListener((bool sender) => OnValueChangedInterestToggles(temp));
        }

        foreach (var button in modalLanguageSelection.GetComponentsInChildren<Button>(true))
        {
            var temp = button;
            button.onClick.AddListener(() => OnClickLanguageSelectPanelButtons(temp));
        }

        #endregion

        // Initial static variables
        SetInitialPage();

        // Initial greeting page: animationListPage
        SJUtility.ShowUI(this, 0.5f, 0.5f, animationListPage, true, () =>
        {
            // This is false on first run, since no file exists and the property keeps its default.
            if (!tutorialHasShown)
            {
                SJUtility.ShowUI(this, 0.0f, 0.5f, tutorialPage, true, null);
            }
        });
    }

    /// <summary>
    /// The listeners added in Start are lambdas that RemoveListener could not match, so each event
    /// drops its runtime listeners with RemoveAllListeners.
    /// </summary>
    void OnDestroy()
    {
        #region Remove listeners when this object is destroyed

        var buttonGroup = animationListPage.GetComponentsInChildren<Button>(true);
        foreach (var button in buttonGroup)
        {
            button.onClick.RemoveAllListeners();
        }

        var homeButton = homeButtonGameObject.GetComponent<Button>();
        homeButton.onClick.RemoveAllListeners();

        var group = fixedAugmentationPage.GetComponentsInChildren<Button>(true);
        foreach (var button in group)
        {
            button.onClick.RemoveAllListeners();
        }

        foreach (var button in registerPage.GetComponentsInChildren<Button>(true))
        {
            button.onClick.RemoveAllListeners();
        }

        foreach (var toggle in registerFormElements.age.GetComponentsInChildren<Toggle>(true))
        {
            toggle.onValueChanged.RemoveAllListeners();
        }

        foreach (var toggle in registerFormElements.gender.GetComponentsInChildren<Toggle>(true))
        {
            toggle.onValueChanged.RemoveAllListeners();
        }

        foreach (var toggle in registerFormElements.interest.GetComponentsInChildren<Toggle>(true))
        {
            toggle.onValueChanged.RemoveAllListeners();
        }

        foreach (var button in modalLanguageSelection.GetComponentsInChildren<Button>(true))
        {
            button.onClick.RemoveAllListeners();
        }

        #endregion
    }

    void OnApplicationQuit()
    {
        Serialize();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            Serialize();
    }

    /// <summary>
    /// Brings every page to its hidden state before the first fade-in. Running
    /// UpdateAnimationListPannelButtons here means unlocked scenes already show their sprites when
    /// the list appears.
    /// </summary>
    void SetInitialPage()
    {
        mIsfixedAugmentationPageOpen = false;
        UpdateAnimationListPannelButtons();
        tutorialPage.SetActive(false);
        animationListPage.SetActive(false);
        ARScanPage.SetActive(false);
        homeButtonGameObject.SetActive(false);

        PauseAR(true);
    }

    void Update()
    {
        // Unity reports the Android back key as Escape, so on Android the back key quits the app
        // from any page.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Sets the age from the toggle's object name, whether the toggle turned on or off. A name that
    /// matches no case leaves the age unchanged.
    /// </summary>
    void OnValueChangedAgeToggles(Toggle sender)
    {
        var senderName = sender.transform.name;
        switch (senderName)
        {
            case "under20":
                accountSystemManager.userData.age = HKUserData.Age.Under_20;
                break;
            case "20 to 40":
                accountSystemManager.userData.age = HKUserData.Age.From_20_to_40;
                break;
            case "40 to 60":
                accountSystemManager.userData.age = HKUserData.Age.From_40_to_60;
                break;
            case "over60":
                accountSystemManager.userData.age = HKUserData.Age.Over_20;
                break;
            default:
                break;
        }
    }

    void OnValueChangedGenderToggles(Toggle sender)
    {
        var senderName = sender.transform.name;
        switch (senderName)
        {
            case "male":
                accountSystemManager.userData.gender = HKUserData.Gender.Male;
                break;
            case "female":
                accountSystemManager.userData.gender = HKUserData.Gender.Female;
                break;
            case "lgbt":
                accountSystemManager.userData.gender = HKUserData.Gender.LGBT;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each change flips the flag with ToogleFlag rather than reading isOn, so the flags match the
    /// toggles only if both start out cleared. For example, from 0, checking reality gives 1,
    /// checking abroad gives 5, and unchecking reality gives 4.
    /// </summary>
    void OnValueChangedInterestToggles(Toggle sender)
    {
        var senderName = sender.transform.name;
        switch (senderName)
        {
            case "reality":
                accountSystemManager.userData.ToogleFlag(HKUserData.Interest.Realty);
                break;
            case "investment":
                accountSystemManager.userData.ToogleFlag(HKUserData.Interest.Public_institution_investment);
                break;
            case "abroad":
                accountSystemManager.userData.ToogleFlag(HKUserData.Interest.Overseas_realty_shopping);
                break;
            case "etc":
                accountSystemManager.userData.ToogleFlag(HKUserData.Interest.Etc);
                break;
            default:
                break;
        }
    }

    void OnClickAnimationListPageButton(Button sender)
    {
        // Each branch must clear this flag, directly or in its last callback, or every later tap
        // on the list page is ignored.
        if (isButtonEventHandling)
            return;

        isButtonEventHandling = true;

        this.audioManager.PlayClickSound();

        var senderName = sender.transform.name;

        switch (senderName)
        {
            case "BrochureLinkButton":

                Application.OpenURL("http://www.event-brochure.example/img/kor_brochure.pdf");
                isButtonEventHandling = false;

                break;
            // The list fades out, the world camera moves, and only then do the scan page and home
            // button appear and tracking start.
            case "ARCameraButton":

                SJUtility.ShowUI(this, 0.0f, 0.5f, animationListPage, false, () =>
                {
                    ShowWorld(0f, 1.5f, false, () =>
                    {
                        ARScanPage.SetActive(true);
                        homeButtonGameObject.SetActive(true);

                        PauseAR(false);

                        isButtonEventHandling = false;
                    });
                });

                break;
            case "TutorialButton":

                SJUtility.ShowUI(this, 0.0f, 0.5f, tutorialPage, true, null);
                isButtonEventHandling = false;

                break;
            case "TicketEventButton":

                // Users who already hold a ticket see it; all others get the registration form.
                if (accountSystemManager.ticketIssued)
                {
                    SJUtility.ShowUI(this, 0.0f, 0.5f, ticketPage, true, null);
                }
                else
                {
                    SJUtility.ShowUI(this, 0.0f, 0.5f, registerPage, true, null);
                }

                isButtonEventHandling = false;

                break;
            case "LanguageButton":

                SJUtility.ShowUI(this, 0.0f, 0.5f, modalLanguageSelection, true, null);
                isButtonEventHandling = false;

                break;
            default:

                // Scene buttons are named "Page" followed by a 1-based number. For example,
                // "Page3" splits into "" and "3", which gives sceneIndex 2.
                string parsedString = sender.transform.name.Split(new string[]{"Page"}, StringSplitOptions.None)[1];
                int sceneIndex = int.Parse(parsedString) - 1;

                // Check whether animation of current scene is unlocked
                if (augmentationManager.animationStates[sceneIndex])
                {
                    SJUtility.ShowUI(this, 0.0f, 0.5f, animationListPage, false, () =>
                    {
                        ShowWorld(0f, 1.5f, false, () =>
                        {
                            mIsfixedAugmentationPageOpen = true;
                            PauseAR(false);
                            augmentationManager.InstantiateAugmentationManually(sceneIndex);

                            // Passing a null handler reuses the tracking-found path just to hide
                            // the scan page and the home button, since no target was seen.
                            OnTrackingFound(null, sceneIndex);

                            SJUtility.ShowUI(this, 0.0f, 0.5f, fixedAugmentationPage, true, () =>
                            {
                                isButtonEventHandling = false;
                            });
                        });
                    });   
                }
                else
                {
                    ShowToastWithText(ScriptLocalization.Get("string-toast-to-unlock"), null);
                    isButtonEventHandling = false;
                }

                break;
        }


    }

    /// <summary>
    /// This handler has no tap guard, so a second tap on Submit while a submission is pending calls
    /// SubmitForm again.
    /// </summary>
    void OnClickRegisterPageButton(Button sender)
    {
        this.audioManager.PlayClickSound();

        var senderName = sender.transform.name;
        switch (senderName)
        {
            case "SubmitButton":

                if (!CheckInternetReachability())
                {
                    ShowToastWithText(ScriptLocalization.Get("string-toast-no-internet"), null);
                    return;
                }

                // CheckFormValidity has already written the reason into the form's warning text.
                if (!CheckFormValidity())
                    return;

                // Text is trimmed when copied here. CheckFormValidity tests the trimmed name, so
                // a name made only of spaces is refused.
                accountSystemManager.userData.name = registerFormElements.name.text.Trim();
                accountSystemManager.userData.email = registerFormElements.email.text.Trim();
                accountSystemManager.userData.phoneNumber = registerFormElements.phoneNumber.text.Trim();

                // On success, the toast shows for its 2 seconds before the register page fades out
                // and the ticket page fades in. On failure, only a toast is shown and the form
                // stays open.
                accountSystemManager.SubmitForm(() =>
                {
                    ShowToastWithText(ScriptLocalization.Get("string-toast-submitted-successfully"), () =>
                    {
                        SJUtility.ShowUI(this, 0.0f, 0.5f, registerPage, false, () =>
                        {
                            SJUtility.ShowUI(this, 0.0f, 0.5f, ticketPage, true, null);
                        });
                    });
                },
                () =>
                {
                    ShowToastWithText(ScriptLocalization.Get("string-toast-submission-failed"), null);
                });

                break;
            case "CloseButton":

                SJUtility.ShowUI(this, 0.0f, 0.5f, registerPage, false, null);

                break;
            default:
                break;
        }
    }

    void OnClickfixedAugmentationPageButton(Button sender)
    {
        this.audioManager.PlayClickSound();

        var senderName = sender.transform.name;
        switch (senderName)
        {
            case "CloseButton":

                ShowfixedAugmentationPage(false);

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Two fades run in parallel. The guard is released when the home button has faded, while the
    /// scan-page fade goes on to stop AR and move the camera back.
    /// </summary>
    void OnClickHomeButton(Button sender)
    {
        if (isHomeButtonTransitioning)
            return;

        isHomeButtonTransitioning = true;

        this.audioManager.PlayClickSound();

        SJUtility.ShowUI(this, 0.0f, 0.5f, homeButtonGameObject, false, () =>
        {
            isHomeButtonTransitioning = false;
        });

        SJUtility.ShowUI(this, 0.0f, 0.5f, ARScanPage, false, () =>
        {
            PauseAR(true);

            ShowWorld(0f, 1.0f, true, () =>
            {
                // Refreshed here so that the list sprites match animationStates as they are on
                // return.
                UpdateAnimationListPannelButtons();
                SJUtility.ShowUI(this, 0.0f, 0.5f, animationListPage, true, null);
            });
        });

    }

    /// <summary>
    /// Buttons with other names leave the language as it is, but the cityscape objects and the
    /// augmentation manager are still refreshed.
    /// </summary>
    void OnClickLanguageSelectPanelButtons(Button sender)
    {
        this.audioManager.PlayClickSound();

        var senderName = sender.transform.name;
        switch (senderName)
        {
            case "EnglishButton":
                
                LocalizationManager.CurrentLanguage = ENGLISH_US_LANG;

                break;
            case "KoreanButton":

                LocalizationManager.CurrentLanguage = KOREAN_LANG;

                break;
            default:
                break;
        }

        LocalizeGameObjects();

        augmentationManager.ChangeDynamicDataSetLoder();
    }

    /// <summary>
    /// Only NotReachable counts as offline; every other value, including ones not listed, returns
    /// true.
    /// </summary>
    bool CheckInternetReachability()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            default:
                return true;
        }
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure, writing its message to warningMsg.
    /// The email is not trimmed, so " " passes the empty test and then fails the "@" test. The
    /// interest check needs at least one flag set by the toggles.
    /// </summary>
    bool CheckFormValidity()
    {
        if (registerFormElements.name.text.Trim().Equals(string.Empty))
        {
            registerFormElements.warningMsg.text = ScriptLocalization.Get("string-register-warning-name");
            return false;
        }

        if (registerFormElements.email.text.Equals(string.Empty))
        {
            registerFormElements.warningMsg.text = ScriptLocalization.Get("string-register-warning-email");
            return false;
        }

        if (!registerFormElements.email.text.Contains("@"))
        {
            registerFormElements.warningMsg.text = ScriptLocalization.Get("string-register-warning-invalid-email");
            return false;   
        }

        if (registerFormElements.phoneNumber.text.Equals(string.Empty))
        {
            registerFormElements.warningMsg.text = ScriptLocalization.Get("string-register-warning-phoneNumber");
            return false;
        }

        // Unanchored, so it succeeds if any 9 to 11 consecutive digits appear anywhere:
        // "+82 01012345678" passes, while "010-12345678" fails, as its longest run is 8 digits.
        string pattern = "[0-9]{9,11}";

        if (!Regex.Match(registerFormElements.phoneNumber.text, pattern).Success)
        {
            registerFormElements.warningMsg.text = ScriptLocalization.Get("string-register-warning-invalid-phone-number");
            return false;
        }

        if (accountSystemManager.userData.interest == HKUserData.Interest.Empty)
        {
            registerFormElements.warningMsg.text = ScriptLocalization.Get("string-register-warning-choose-interests");
            return false;
        }

            
        return true;
    }

    void ShowWorld(float delayTime, float durationTime, bool show, WorldCameraMovement.ShowWorldDelegate showWorldDelegate = null)
    {
        worldCamera.GetComponent<WorldCameraMovement>().ShowWorld(delayTime, durationTime, show, showWorldDelegate);
    }

    /// <summary>
    /// Pausing and resuming both destroy every object tagged "augmentation" first, so resumed
    /// tracking starts with no leftovers. If no ObjectTracker exists, only a log line is printed
    /// and the background plane is left unchanged.
    /// </summary>
    void PauseAR(bool pause)
    {
        var augmentations = GameObject.FindGameObjectsWithTag("augmentation");

        if (augmentations.Length >0)
        {
            foreach(var augmentation in augmentations)
            {
                Destroy(augmentation);
            }
        }

        var tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

        if (tracker != null)
        {
            if (pause)
            {
                arBackgroundPlane.SetActive(false);

                tracker.Stop();
            }
            else
            {
                arBackgroundPlane.SetActive(true);

                tracker.Start();
            }
        }
        else
        {
            print("tracker is null");
        }
    }

    public delegate void ShowToastDelegate();
    /// <summary>
    /// Starting a toast stops the previous one, whose completion callback then never runs. For
    /// example, a success toast replaced within 2 seconds never moves the register page on to the
    /// ticket page.
    /// </summary>
    public void ShowToastWithText(string text, ShowToastDelegate complete = null)
    {
        if (toastCoroutine != null)
        {
            StopCoroutine(toastCoroutine);
        }

        toastCoroutine = ShowToastWithTextForDuration(text, 2.0f, complete);

        StartCoroutine(toastCoroutine);
    }

    /// <summary>
    /// Shows the text's parent panel for the given number of seconds, then hides and clears it
    /// before calling complete.
    /// </summary>
    IEnumerator ShowToastWithTextForDuration(string text, float time, ShowToastDelegate complete = null)
    {
        toastText.text = text;
        toastText.transform.parent.gameObject.SetActive(true);

        yield return new WaitForSeconds(time);

        ResetToast();

        if (complete != null)
        {
            complete();
        }
    }

    void ResetToast()
    {
        toastText.text = string.Empty;
        toastText.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Showing hides the scan UI. Closing depends on the augmentation mode: TRACKING returns to the
    /// scan page, MANUAL stops AR and flies back to the list, and any other mode changes nothing.
    /// </summary>
    public void ShowfixedAugmentationPage(bool show)
    {
        if (show)
        {
            ARScanPage.SetActive(false);
            homeButtonGameObject.SetActive(false);
            fixedAugmentationPage.SetActive(true);
            mIsfixedAugmentationPageOpen = true;
        }
        else
        {
            if (augmentationManager.augmentationMode == AugmentationManager.AugmentationMode.TRACKING)
            {
                ARScanPage.SetActive(true);
                homeButtonGameObject.SetActive(true);

                augmentationManager.OnClosefixedAugmentationPage();

                fixedAugmentationPage.SetActive(false);
                mIsfixedAugmentationPageOpen = false;

                arTrackableEventHandler = null;

                // Stops every coroutine on this component, including any active toast, whose
                // completion callback is then lost; the toast itself is hidden.
                StopAllCoroutines();
                ResetToast();
            }
            else if (augmentationManager.augmentationMode == AugmentationManager.AugmentationMode.MANUAL)
            {
                ARScanPage.SetActive(false);
                homeButtonGameObject.SetActive(false);

                // In manual mode the scene was opened from the list, so AR is stopped and its
                // augmentations destroyed before the camera moves back.
                PauseAR(true);

                augmentationManager.OnClosefixedAugmentationPage();

                fixedAugmentationPage.SetActive(false);

                arTrackableEventHandler = null;

                ShowWorld(0f, 1.5f, true, () =>
                {
                    SJUtility.ShowUI(this, 0.0f, 0.5f, animationListPage, true, () =>
                    {
                        mIsfixedAugmentationPageOpen = false;
                    });
                });
            }
        }
    }

    public void OnTrackingFound(ARTrackableEventHandler arTrackableEventHandler, int sceneIndex)
    {
        this.arTrackableEventHandler = arTrackableEventHandler;

        // sceneIndex is not read here; only the handler is stored and the scanning UI is hidden.
        ARScanPage.SetActive(false);
        homeButtonGameObject.SetActive(false);
    }

    public void OnTrackingLost()
    {
        // When tracking is lost, the fixed augmentation page takes the place of the scan page.
        ShowfixedAugmentationPage(true);
    }

    void UpdateAnimationListPannelButtons()
    {
        // Buttons are matched to scenes by child order, so the group needs at least
        // NUM_OF_AUGMENATIONS buttons in scene order. Locked scenes keep whatever sprite they had.
        var buttons = animationListButtonGroup.GetComponentsInChildren<Button>(true);
        for (int i = 0; i < AugmentationManager.NUM_OF_AUGMENATIONS; ++i)
        {
            if (augmentationManager.animationStates[i])
            {
                buttons[i].image.sprite = augmentationManager.animationListButtonSprite[i];
            }
        }
    }

    void Serialize()
    {
        CanvasManagerData data = new CanvasManagerData();

        data.tutorialHasShown = tutorialHasShown;

        // FileMode.Create replaces any earlier file. The stream is opened outside the try, so a
        // failure to open it propagates out of Serialize, while write errors are caught and
        // logged.
        FileStream file = new FileStream (Application.persistentDataPath + "/CanvasManager.dat", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        try
        {
            writer.Write(data.tutorialHasShown);
            writer.Flush();
        }
        catch (Exception err)
        {
            print ("Serialize Exception:" + err.Message);
        }
        finally
        {
            file.Close();
        }

        print ("CanvasManager is serialized");
    }

    /// <summary>
    /// A missing file, or one too short to hold a bool (ReadBoolean then throws and the error is
    /// logged), leaves tutorialHasShown at its current value.
    /// </summary>
    void Deserialize()
    {
        CanvasManagerData data = null;
        string path = Application.persistentDataPath + "/CanvasManager.dat";
        if (File.Exists (path))
        {
            print ("The file CanvasManager.dat exists at " + path);
            FileStream file = new FileStream (path, FileMode.Open);
            try
            {
                BinaryReader reader = new BinaryReader (file);
                data = new CanvasManagerData();
                data.tutorialHasShown = reader.ReadBoolean();

                tutorialHasShown = data.tutorialHasShown;

            }
            catch (Exception err)
            {
                print ("Deserialize Exception:" + err.Message);
            }
            finally
            {
                file.Close();
            }
        }
        else
        {
            print ("no file at " + path);
        }
    }
}
}
