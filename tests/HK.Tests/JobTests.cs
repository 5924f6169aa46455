/*
 * Drives one whole launch per test through App's command lines and checks what each user job
 * leaves behind: launch, tutorial, brochure link, AR scan, page tracking, the fixed page, list
 * buttons, ticket registration, language, saving, login and sound. Every test builds a fresh App,
 * which captures the console and launches into a new temp data folder, or into an existing one
 * when a test relaunches. Commands move simulated time forward with wait and report printed pages
 * with see and lose. The assertions then read scene objects by path, or read the captured log.
 * Tracker state comes from the static TrackerManager.Instance, so the assertions read the tracker
 * of the latest launch.
 */
using System.IO;
using System.Linq;
using DORDETEC.HK;
using HKPlayer;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

namespace HK.Tests
{
    /// <summary>One test for each job of ../shared/JOBS.md, run from the start's launch and commands.</summary>
    public class JobTests
    {
        /// <summary>
        /// Reads TrackerManager.Instance at call time. VuforiaBehaviour.Awake replaces that
        /// instance on every launch, so this shows the tracker of the most recent App, not the
        /// first one.
        /// </summary>
        static bool Tracking { get { return TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive; } }

        [Fact]
        public void Launch_FadesInListAndTutorial_LogsIn_LoadsBothDatasets_LeavesTrackerStopped()
        {
            var app = new App();
            Assert.False(App.Active(App.ListPage));
            // The list page stays inactive until the launch fade-in ends. As the next asserts
            // show, 1.5 seconds of simulated time is enough for the list and the tutorial to
            // appear.
            app.Run("wait 1.5");

            Assert.True(App.Active(App.ListPage));
            Assert.True(App.Active("Canvas/TutorialPage"));
            // The login at launch has succeeded: the log holds an id of sixteen upper-case hex
            // digits.
            Assert.Matches("PlayFabId is: [0-9A-F]{16}", app.Log.ToString());
            Assert.Equal("BG_android_1280x800", App.Get<Image>("Canvas/Background").sprite.name);
            // Each loader holds one dataset. Its Korean pages are named HK_01 to HK_07 and its
            // English pages EN_HK_01 to EN_HK_07.
            foreach (var (loader, dataSet, prefix) in new[] { ("DataSetLoader", "TEST_HK", "HK_0"), ("DataSetLoader_EN", "TEST_HK_EN", "EN_HK_0") })
            {
                var handlers = App.Find(loader).GetComponentsInChildren<ARTrackableEventHandler>(true);
                // Handler names follow index:dataset-page, built as i + ":" + dataSet + "-" +
                // prefix + i. For i = 3 in the Korean set this gives 3:TEST_HK-HK_03, the parent
                // name a tracked scene gets later.
                Assert.Equal(Enumerable.Range(1, 7).Select(i => i + ":" + dataSet + "-" + prefix + i), handlers.Select(h => h.name));
                Assert.All(handlers, h => Assert.Equal(dataSet, h.DataSetName));
            }
            // Both datasets load at launch, but only the AR camera button starts the tracker, so
            // it is still stopped here.
            Assert.False(Tracking);
        }

        [Fact]
        public void TutorialButton_OpensTutorial_AndCloseHidesItAndRemembersIt()
        {
            var app = new App();
            app.Run("wait 1.5", "click Canvas/TutorialPage/CloseButton");
            Assert.False(App.Active("Canvas/TutorialPage"));
            // Closing the tutorial sets tutorialHasShown on CanvasManager. The quit and relaunch
            // tests rely on this flag being saved.
            Assert.True(App.Canvas.tutorialHasShown);

            // Reopening the tutorial from the list needs about 0.6 seconds before the page is
            // active.
            app.Run("click " + App.ListPage + "/TutorialButton", "wait 0.6");
            Assert.True(App.Active("Canvas/TutorialPage"));
        }

        [Fact]
        public void BrochureButton_OpensTheBrochureUrl()
        {
            var app = new App();
            string output = app.Run("wait 1.5", "click " + App.ListPage + "/BrochureLinkButton");
            // Opening a URL is only printed to the log, so the test checks for the printed line.
            Assert.Contains("Application.OpenURL: http://www.event-brochure.example/img/kor_brochure.pdf", output);
        }

        [Fact]
        public void ARCameraButton_HidesList_MovesWorldCamera_ShowsScanPage_StartsTracker()
        {
            // Scanning already waits 2.1 seconds, which is long enough for the list-to-scan
            // transition to finish.
            App.Scanning();
            Assert.False(App.Active(App.ListPage));
            Assert.Equal(new Vector3(0, 800, 0), App.Find("WorldCamera").transform.localPosition);
            Assert.True(App.Active("Canvas/ARScanPage"));
            Assert.True(App.Active("Canvas/HomeButton"));
            Assert.True(App.Active("ARCamera/ARBackgroundPlane"));
            // The tracker must be running now. Without it, VuforiaBehaviour.ReportStatus drops
            // every page report, and the later see commands would have no effect.
            Assert.True(Tracking);
        }

        [Fact]
        public void SeeingAPage_UnlocksItsScene_PutsItOnThePage_AndTheFourthPlaysTheMovieOnTap()
        {
            var app = App.Scanning();
            app.Run("see HK_03", "wait 0.1");
            // animationStates is zero-based, so index 2 belongs to scene 3, which seeing page
            // HK_03 has unlocked.
            Assert.True(App.Augmentations.animationStates[2]);
            Assert.Equal("Scene3_KR(Clone)", App.Augmentations.augmentation.name);
            // The scene is parented to the page's handler, so it sits on the printed page. The
            // scan page and the home button are hidden while a page is tracked.
            Assert.Equal("3:TEST_HK-HK_03", App.Augmentations.augmentation.transform.parent.name);
            Assert.False(App.Active("Canvas/ARScanPage"));
            Assert.False(App.Active("Canvas/HomeButton"));

            app.Run("see HK_02", "wait 0.1");
            // Seeing a second page leaves exactly one tagged scene, now under page 2. The previous
            // scene is not kept alongside it.
            Assert.Equal("2:TEST_HK-HK_02", Assert.Single(GameObject.FindGameObjectsWithTag("augmentation")).transform.parent.name);

            // The scene of page 4 plays its movie on tap. The playback is only printed, together
            // with the file name.
            string output = app.Run("lose HK_02", "click Canvas/FixedAugmentationPage/CloseButton", "see HK_04", "wait 0.1", "tap");
            Assert.Contains("Handheld.PlayFullScreenMovie: CityScape_4p_4.m4v", output);
        }

        [Fact]
        public void LosingThePage_MovesSceneToCamera_TakesGestures_OpensFixedPage_IgnoresPages()
        {
            var app = App.Scanning();
            // Losing the page and waiting 0.6 seconds moves the scene from the page handler to the
            // AR camera, at a fixed offset, and opens the fixed page.
            app.Run("see HK_02", "wait 0.1", "lose HK_02", "wait 0.6");
            var scene = App.Augmentations.augmentation.transform;
            Assert.Equal("ARCamera", scene.parent.name);
            Assert.Equal(new Vector3(0, -50, 980), scene.localPosition);
            Assert.True(App.Active("Canvas/FixedAugmentationPage"));

            app.Run("pinch 1.5", "spin 40");
            // A pinch of 1.5 lies inside the allowed range, so it becomes the uniform scale
            // unchanged.
            Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), scene.localScale);
            // Spin 40 turns the scene by -40 degrees about y. Euler angles read back in the range
            // 0 to 360, so -40 shows as 320, compared to three decimals.
            Assert.Equal(320, scene.localEulerAngles.y, 3);

            app.Run("see HK_05", "wait 0.1");
            // While the scene sits on the camera, a new page adds no second scene and does not
            // unlock scene 5 (index 4).
            Assert.Single(GameObject.FindGameObjectsWithTag("augmentation"));
            Assert.False(App.Augmentations.animationStates[4]);
        }

        [Fact]
        public void ClosingFixedPageAfterTracking_ReturnsToScanWithTrackerRunning_AndDestroysScene()
        {
            var app = App.Scanning();
            // Closing the fixed page after page tracking returns to the scan with the tracker
            // still running. The scene is destroyed and the mode goes back to IDLE.
            app.Run("see HK_02", "wait 0.1", "lose HK_02", "click Canvas/FixedAugmentationPage/CloseButton");
            Assert.True(App.Active("Canvas/ARScanPage"));
            Assert.True(App.Active("Canvas/HomeButton"));
            Assert.False(App.Active("Canvas/FixedAugmentationPage"));
            Assert.Empty(GameObject.FindGameObjectsWithTag("augmentation"));
            Assert.True(Tracking);
            Assert.Equal(AugmentationManager.AugmentationMode.IDLE, App.Augmentations.augmentationMode);
        }

        [Fact]
        public void HomeButton_PausesAR_AndShowsListWithUnlockedSprites()
        {
            var app = App.Scanning();
            // Only page 5 is seen in this test. The home transition needs 2.1 seconds.
            app.Run("see HK_05", "wait 0.1", "lose HK_05", "click Canvas/FixedAugmentationPage/CloseButton", "click Canvas/HomeButton", "wait 2.1");
            Assert.True(App.Active(App.ListPage));
            Assert.False(App.Active("Canvas/ARScanPage"));
            // Going home stops the tracker and hides the camera background plane.
            Assert.False(Tracking);
            Assert.False(App.Active("ARCamera/ARBackgroundPlane"));
            Assert.Equal("AnimationPage5_Unlocked", App.Get<Image>(App.ListButtons + "5").sprite.name);
            // Button 5 shows its unlocked sprite, while button 4, whose page was never seen, keeps
            // the locked one.
            Assert.Equal("AnimationPage4_Locked", App.Get<Image>(App.ListButtons + "4").sprite.name);
        }

        [Fact]
        public void ListButton_OpensUnlockedSceneWithoutPage_AndALockedOneShowsTheToast()
        {
            var app = new App();
            // Scene 4 is locked on a fresh launch, so its button only shows the toast and creates
            // no scene.
            app.Run("wait 1.5", "click Canvas/TutorialPage/CloseButton", "click " + App.ListButtons + "4");
            Assert.Equal("브로슈어 페이지를 스캔하면 이 장면이 열립니다.", App.Toast);
            Assert.Null(App.Augmentations.augmentation);

            // Scene 2 is unlocked on a fresh launch, so its button opens it in MANUAL mode. The
            // scene goes straight onto the AR camera with no page, at an offset that differs from
            // the lost-page offset.
            app.Run("wait 2.1", "click " + App.ListButtons + "2", "wait 2.6");
            Assert.Equal(AugmentationManager.AugmentationMode.MANUAL, App.Augmentations.augmentationMode);
            Assert.Equal("ARCamera", App.Augmentations.augmentation.transform.parent.name);
            Assert.Equal(new Vector3(0, 5, 2010), App.Augmentations.augmentation.transform.localPosition);
            Assert.True(App.Active("Canvas/FixedAugmentationPage"));
            Assert.True(App.Canvas.isfixedAugmentationPageOpen);
        }

        [Fact]
        public void TicketButton_OpensRegisterPage_OrTheTicketPageOnceIssued()
        {
            var app = new App();
            app.Run("wait 1.5", "click " + App.ListPage + "/TicketEventButton");
            Assert.True(App.Active("Canvas/RegisterPage"));
            Assert.False(App.Active("Canvas/TicketPage"));

            // The test writes the save file directly and relaunches on the same folder. This shows
            // that the ticket flag is read at launch, with no quit needed in between.
            File.WriteAllText(Path.Combine(app.DataFolder, "AccountSystemManager.dat"), "{\"ticketIssued\":true}");
            app = new App(dataFolder: app.DataFolder);
            app.Run("wait 1.5", "click " + App.ListPage + "/TicketEventButton");
            Assert.True(App.Active("Canvas/TicketPage"));
            Assert.False(App.Active("Canvas/RegisterPage"));
        }

        [Fact]
        public void ValidRegisterForm_SendsTheSixFields_ThenShowsSuccessAndTicketPage()
        {
            var app = new App();
            app.Run("wait 1.5", "click " + App.ListPage + "/TicketEventButton", "wait 0.6", "toggle " + App.Form + "Age/under20 on");
            string output = app.FillForm();

            // All six fields are sent in one printed line. The two chosen interests come out as a
            // comma-separated flag list.
            Assert.Contains("name=Kim Minji, email=minji@example.com, phone_number=01012345678, age=Over_20, gender=LGBT, interest=Public_institution_investment, Etc", output);
            Assert.Equal("응모가 완료되었습니다.", App.Toast);
            // After 2.6 seconds the toast is gone, and the register page has given way to the
            // ticket page.
            app.Run("wait 2.6");
            Assert.False(App.Active("Canvas/RegisterPage"));
            Assert.True(App.Active("Canvas/TicketPage"));
            Assert.False(App.Active("Canvas/Toast"));
        }

        [Fact]
        public void LanguageButtons_SwitchLetters_ScenePrefabs_AndTexts()
        {
            var app = new App();
            // Choosing English swaps the letter image. The list toasts and the scene prefabs
            // follow the language too, as the next steps check.
            app.Run("wait 1.5", "click Canvas/TutorialPage/CloseButton", "click " + App.ListPage + "/LanguageButton", "click Canvas/ModalLanguageSelection/EnglishButton");
            Assert.True(App.Active("Canvas/CityScapeLetterEN"));
            Assert.False(App.Active("Canvas/CityScapeLetterKR"));

            app.Run("click " + App.ListButtons + "3");
            Assert.Equal("Scan the brochure page to unlock this scene.", App.Toast);
            app.Run("wait 2.1", "click " + App.ListButtons + "1", "wait 2.6");
            // Scene 1 opens from its _EN prefab, so the language choice selects the prefab and not
            // just the texts.
            Assert.Equal("Scene1_EN(Clone)", App.Augmentations.augmentation.name);

            // The Korean button of the same modal switches back and restores the Korean letter.
            app.Run("click Canvas/ModalLanguageSelection/KoreanButton");
            Assert.True(App.Active("Canvas/CityScapeLetterKR"));
            Assert.False(App.Active("Canvas/CityScapeLetterEN"));
        }

        [Fact]
        public void UnlocksTutorialFlagAndTicket_AreSavedOnQuit_AndReadOnNextLaunch()
        {
            var app = new App();
            app.Run("wait 1.5", "click Canvas/TutorialPage/CloseButton", "click " + App.ListPage + "/TicketEventButton", "wait 0.6");
            app.FillForm();
            // Before the relaunch, the ticket is issued, scene 4 is unlocked by its page and the
            // tutorial is closed. Relaunch quits first, and the quit saves all three.
            app.Run("wait 2.6", "click " + App.ListPage + "/ARCameraButton", "wait 2.1", "see HK_04", "wait 0.1");
            app = app.Relaunch();
            app.Run("wait 1.5");

            // Scenes 1 and 2 start unlocked. Scene 4 comes from the saved unlock of page HK_04.
            Assert.Equal(new[] { true, true, false, true, false }, App.Augmentations.animationStates);
            Assert.Equal("AnimationPage4_Unlocked", App.Get<Image>(App.ListButtons + "4").sprite.name);
            Assert.False(App.Active("Canvas/TutorialPage"));
            Assert.True(App.Get<AccountSystemManager>("Login").ticketIssued);

            // A phone may end the app in the background with no quit: the ticket was saved on the way there.
            app = new App();
            app.Run("wait 1.5", "click " + App.ListPage + "/TicketEventButton", "wait 0.6");
            app.FillForm();
            app.Run("background");
            app = new App(dataFolder: app.DataFolder);
            Assert.True(App.Get<AccountSystemManager>("Login").ticketIssued);
        }

        [Fact]
        public void LoginButton_LogsInWithEmail_ShowsErrors_AndEveryClickPlaysSoundAndClearsWarning()
        {
            var app = new App();
            app.Run("type Login/Register/Email lee@example.com", "type Login/Register/Password secret1", "type Login/Register/ConfirmPassword secret1", "click Login/Register/RegisterButton",
                "type Login/UserName lee@example.com", "type Login/Password secret2");
            // The password typed here differs from the registered one, so the login fails with the
            // server's error text. The click still plays a sound.
            string output = app.Run("click Login/LoginButton");
            Assert.Contains("[sound] AudioManager plays", output);
            Assert.Equal("ERROR:InvalidEmailOrPassword -- Invalid email address or password", App.Get<Text>("Login/WarningText").text);

            // Another login-screen button, the one that starts without logging in, clears the
            // warning.
            app.Run("click Login/StartWithoutLogInButton");
            Assert.Equal(string.Empty, App.Get<Text>("Login/WarningText").text);

            // With the registered password the login succeeds, prints the id and leaves the
            // warning empty.
            output = app.Run("type Login/Password secret1", "click Login/LoginButton");
            Assert.Matches("PlayFabId is: [0-9A-F]{16}", output);
            Assert.Equal(string.Empty, App.Get<Text>("Login/WarningText").text);
        }

        [Fact]
        public void RegisterButton_RegistersEmail_RefusesMismatch_AndShowsServerErrors()
        {
            var app = new App();
            app.Run("type Login/Register/Email park@example.com", "type Login/Register/Password secret1", "type Login/Register/ConfirmPassword secret9", "click Login/Register/RegisterButton");
            // A mismatched confirmation is refused, so no account exists and the login that
            // follows prints no id.
            Assert.Equal("비밀번호가 일치하지 않습니다.", App.Get<Text>("Login/Register/WarningText").text);
            string output = app.Run("type Login/UserName park@example.com", "type Login/Password secret1", "click Login/LoginButton");
            Assert.DoesNotContain("PlayFabId", output);

            // The confirmation is typed with surrounding spaces and still matches, so those spaces
            // do not reach the comparison. The registration then prints the new id.
            output = app.Run("type Login/Register/ConfirmPassword  secret1 ", "click Login/Register/RegisterButton");
            Assert.Contains("PlayFabId is:", output);
            // Registering the same email a second time returns the server's not-available error.
            app.Run("click Login/Register/RegisterButton");
            Assert.Equal("ERROR:EmailAddressNotAvailable -- Email address not available", App.Get<Text>("Login/Register/WarningText").text);
        }

        [Fact]
        public void SoundToggle_OnPausesAllAudio_OffResumes_AndOnlyOneAudioManagerSurvives()
        {
            var app = new App();
            // Sound toggle on means muted: the next click prints no sound line. Turning the toggle
            // off brings the sound line back.
            app.Run("wait 1.5", "toggle " + App.ListPage + "/SoundToggle on");
            Assert.DoesNotContain("[sound]", app.Run("click " + App.ListPage + "/BrochureLinkButton"));
            app.Run("toggle " + App.ListPage + "/SoundToggle off");
            Assert.Contains("[sound]", app.Run("click " + App.ListPage + "/BrochureLinkButton"));

            var first = AudioManager.audioManager;
            // Loading the scene again creates another AudioManager. The first instance stays the
            // static one, and only one root of that name remains.
            HKScene.Load();
            app.Run("wait 0.1");
            Assert.Same(first, AudioManager.audioManager);
            Assert.Single(Engine.Roots(), o => o.name == "AudioManager");
        }

        [Fact]
        public void EscapeKey_QuitsAndSavesState()
        {
            var app = new App();
            string output = app.Run("wait 1.5", "click Canvas/TutorialPage/CloseButton", "key Escape");
            Assert.Contains("Application.Quit", output);
            Assert.Contains("CanvasManager is serialized", output);
            // With the tutorial closed, the saved CanvasManager file holds a single byte, 1.
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Path.Combine(app.DataFolder, "CanvasManager.dat")));
            // After the quit, commands print nothing at all, not even the click sound.
            Assert.Empty(app.Run("click " + App.ListPage + "/TutorialButton"));
        }

        [Fact]
        public void UserDataFlags_SetUnsetHasAndToggle()
        {
            // HKUserData keeps interest as a set of flags. HasFlag is true for two set flags
            // combined, and false for a flag that was never set.
            var data = new HKUserData();
            data.SetFlag(HKUserData.Interest.Realty);
            data.SetFlag(HKUserData.Interest.Etc);
            Assert.True(data.HasFlag(HKUserData.Interest.Realty | HKUserData.Interest.Etc));
            Assert.False(data.HasFlag(HKUserData.Interest.Overseas_realty_shopping));

            data.UnsetFlag(HKUserData.Interest.Realty);
            // Unsetting Realty leaves only Etc.
            Assert.Equal(HKUserData.Interest.Etc, data.interest);

            // ToogleFlag flips a flag: Etc goes off and Public_institution_investment comes on.
            data.ToogleFlag(HKUserData.Interest.Etc);
            data.ToogleFlag(HKUserData.Interest.Public_institution_investment);
            Assert.Equal(HKUserData.Interest.Public_institution_investment, data.interest);
        }
    }
}
