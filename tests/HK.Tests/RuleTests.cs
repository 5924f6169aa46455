/*
 * Checks the rules the jobs rest on. These cover the order of register-form checks and its offline
 * and missing-title-id paths, and how English and alias page names map to scenes. They also cover
 * pinch clamping and spin, closing a manually opened scene, clicks during a transition and
 * unreadable save files. Each test starts its own App launch, and RegisterPage is the shared
 * opening that brings up the register form for a given title id.
 */
using System.IO;
using System.Text.RegularExpressions;
using DORDETEC.HK;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

namespace HK.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The register form's inline warning text, separate from the toast.
        /// </summary>
        static string Warning { get { return App.Get<Text>(App.Form + "WarningText").text; } }

        /// <summary>
        /// Launches with the given title id and waits out the launch fade. It then opens the
        /// register page and waits 0.6 seconds for it to show.
        /// </summary>
        static App RegisterPage(string titleId = HKPlayer.HKScene.TitleId)
        {
            var app = new App(titleId);
            app.Run("wait 1.5", "click " + App.ListPage + "/TicketEventButton", "wait 0.6");
            return app;
        }

        [Fact]
        public void RegisterForm_EachEmptyOrInvalidFieldGivesItsWarning_AndSendsNothing()
        {
            var app = RegisterPage();
            string submit = "click " + App.Form + "SubmitButton";
            // An empty form stops at the first check, the name. Each later step fixes one field
            // and exposes the next check: email present, email format, phone present, phone
            // digits, then interests.
            string output = app.Run(submit);
            Assert.Equal("이름을 입력해 주세요.", Warning);
            app.Run("type " + App.Form + "Name Kim", submit);
            Assert.Equal("이메일을 입력해 주세요.", Warning);
            app.Run("type " + App.Form + "Email kim.example.com", submit);
            Assert.Equal("올바른 이메일 주소가 아닙니다.", Warning);
            app.Run("type " + App.Form + "Email kim@example.com", submit);
            Assert.Equal("전화번호를 입력해 주세요.", Warning);
            // Dashes make this number fail the rule of 9 to 11 digits.
            output += app.Run("type " + App.Form + "PhoneNumber 010-1234-5678", submit);
            Assert.Equal("전화번호는 9~11자리 숫자로 입력해 주세요.", Warning);
            // This phone value passes, since the next warning concerns interests and not the
            // phone.
            output += app.Run("type " + App.Form + "PhoneNumber +82 01012345678", "toggle " + App.Form + "Age/under20 on", "toggle " + App.Form + "Gender/male on", submit);
            Assert.Equal("관심 분야를 하나 이상 선택해 주세요.", Warning);
            // Turning an interest on and back off leaves none selected, so the same warning
            // repeats.
            output += app.Run("toggle " + App.Form + "Interest/reality on", "toggle " + App.Form + "Interest/reality off", submit);
            Assert.Equal("관심 분야를 하나 이상 선택해 주세요.", Warning);

            // None of the failed submits reaches PlayFab, and the form stays open.
            Assert.DoesNotContain("[PlayFab]", output);
            Assert.True(App.Active("Canvas/RegisterPage"));
        }

        [Fact]
        public void RegisterForm_Offline_GivesOnlyTheNoInternetToast()
        {
            var app = RegisterPage();
            // Being offline is checked before the fields. The form is empty, yet only the toast
            // appears and no name warning.
            app.Run("offline", "click " + App.Form + "SubmitButton");
            Assert.Equal("인터넷에 연결되어 있지 않습니다.", App.Toast);
            Assert.Equal(string.Empty, Warning);
        }

        [Fact]
        public void EmptyTitleId_WarnsAndFailsLogin_SoTheFormGetsTheFailureToast()
        {
            // An empty title id makes the launch print a warning and makes its login fail.
            var app = RegisterPage(string.Empty);
            Assert.Contains("Warning: Title Id was not set.", app.Log.ToString());
            Assert.Contains("ERROR:InvalidTitleId -- Title id is not set", app.Log.ToString());

            app.FillForm();
            // The failure toast shows, and the page stays after the 2.6-second toast. No ticket is
            // recorded.
            Assert.Equal("응모에 실패했습니다. 다시 시도해 주세요.", App.Toast);
            app.Run("wait 2.6");
            Assert.True(App.Active("Canvas/RegisterPage"));
            Assert.False(App.Get<AccountSystemManager>("Login").ticketIssued);
        }

        [Fact]
        public void PageNames_EnglishPagesAndTheTwoAliasPages_MapToTheirScenes()
        {
            var app = App.Scanning();
            // An English page unlocks the same scene as its Korean twin, Scene3_KR in Korean mode.
            // The scene is parented to the English handler.
            app.Run("see EN_HK_03", "wait 0.1");
            Assert.Equal("3:TEST_HK_EN-EN_HK_03", App.Augmentations.augmentation.transform.parent.name);
            Assert.Equal("Scene3_KR(Clone)", App.Augmentations.augmentation.name);

            // HK_06 is an alias of page 1: it opens Scene1_KR with zero rotation.
            app.Run("lose EN_HK_03", "click Canvas/FixedAugmentationPage/CloseButton", "see HK_06", "wait 0.1");
            Assert.Equal("Scene1_KR(Clone)", App.Augmentations.augmentation.name);
            Assert.Equal(Vector3.zero, App.Augmentations.augmentation.transform.localEulerAngles);

            // HK_07 is an alias of page 3, shown laid flat at 90 degrees about x. The aliases
            // unlock nothing beyond scenes 1 to 3.
            app.Run("lose HK_06", "wait 0.6", "click Canvas/FixedAugmentationPage/CloseButton", "see HK_07", "wait 0.1");
            Assert.Equal("Scene3_KR(Clone)", App.Augmentations.augmentation.name);
            Assert.Equal(new Vector3(90, 0, 0), App.Augmentations.augmentation.transform.localEulerAngles);
            Assert.Equal(new[] { true, true, true, false, false }, App.Augmentations.animationStates);

            // Once lost, the aliased scene moves to its own camera offset, and its rotation resets
            // to zero.
            app.Run("lose HK_07", "wait 0.6");
            Assert.Equal(new Vector3(-20, -155, 1137), App.Augmentations.augmentation.transform.localPosition);
            Assert.Equal(Vector3.zero, App.Augmentations.augmentation.transform.localEulerAngles);
        }

        [Fact]
        public void Pinch_IsClampedBetweenHalfAndDouble_AndTheLaidFlatScenesSpinAboutTheirOwnZ()
        {
            var app = new App();
            // Pinch is clamped, so 0.2 becomes 0.5 and 10 becomes 2.
            app.Run("wait 1.5", "click " + App.ListButtons + "1", "wait 2.6", "pinch 0.2");
            var scene = App.Augmentations.augmentation.transform;
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), scene.localScale);
            app.Run("pinch 10");
            Assert.Equal(Vector3.one * 2, scene.localScale);

            // The manually opened scene 1 stands at 270 degrees about x, so spin 30 shows up on z:
            // -30 wraps to 330.
            app.Run("spin 30");
            Assert.Equal(new Vector3(270, 0, 330), scene.localEulerAngles);

            // Scene 1 reached through page HK_06, then lost, spins the same way and ends at the
            // same angles.
            app.Run("click Canvas/FixedAugmentationPage/CloseButton", "wait 2.1", "click " + App.ListPage + "/ARCameraButton", "wait 2.1", "see HK_06", "wait 0.1", "lose HK_06", "wait 0.7", "spin 30");
            Assert.Equal(new Vector3(270, 0, 330), App.Augmentations.augmentation.transform.localEulerAngles);
        }

        [Fact]
        public void ClosingFixedPageAfterManualOpen_PausesAR_DestroysScene_AndReturnsToList()
        {
            var app = new App();
            // Closing a manually opened scene pauses AR: the tracker stops, the scene is destroyed
            // and the mode goes back to IDLE. The fixed-page flag is still set right after the
            // click.
            app.Run("wait 1.5", "click " + App.ListButtons + "2", "wait 2.6", "click Canvas/FixedAugmentationPage/CloseButton");
            Assert.Empty(GameObject.FindGameObjectsWithTag("augmentation"));
            Assert.False(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
            Assert.Equal(AugmentationManager.AugmentationMode.IDLE, App.Augmentations.augmentationMode);
            Assert.False(App.Active("Canvas/ARScanPage"));
            Assert.True(App.Canvas.isfixedAugmentationPageOpen);

            // After 2.1 seconds the list is back and the flag is cleared. With the tracker
            // stopped, ReportStatus drops the HK_03 report, so nothing is created or unlocked.
            app.Run("wait 2.1", "see HK_03", "wait 0.1");
            Assert.True(App.Active(App.ListPage));
            Assert.False(App.Canvas.isfixedAugmentationPageOpen);
            Assert.True(App.Augmentations.augmentation == null);
            Assert.False(App.Augmentations.animationStates[2]);
        }

        [Fact]
        public void ListButtons_AreIgnoredWhileATransitionRuns()
        {
            var app = new App();
            // The tutorial button is clicked while the list-to-scan transition still runs, and it
            // has no effect.
            app.Run("wait 1.5", "click Canvas/TutorialPage/CloseButton", "click " + App.ListPage + "/ARCameraButton", "click " + App.ListPage + "/TutorialButton", "wait 2.1");
            Assert.False(App.Active("Canvas/TutorialPage"));
            Assert.True(App.Active("Canvas/ARScanPage"));
        }

        [Fact]
        public void SaveFiles_ThatCannotBeRead_LeaveTheDefaults()
        {
            string folder = Directory.CreateTempSubdirectory("hk-tests").FullName;
            // Three save files with contents that cannot be read: a short binary file, an empty
            // file and truncated JSON.
            File.WriteAllBytes(Path.Combine(folder, "augmentationManager.dat"), new byte[] { 5, 0, 0, 0, 1 });
            File.WriteAllBytes(Path.Combine(folder, "CanvasManager.dat"), new byte[0]);
            File.WriteAllText(Path.Combine(folder, "AccountSystemManager.dat"), "{\"ticketIssued\":");
            var app = new App(dataFolder: folder);
            app.Run("wait 1.5");

            // Each file logs one Deserialize Exception, and the defaults stay: scenes 1 and 2
            // unlocked, the tutorial shown and no ticket.
            Assert.Equal(3, Regex.Matches(app.Log.ToString(), "Deserialize Exception").Count);
            Assert.Equal(new[] { true, true, false, false, false }, App.Augmentations.animationStates);
            Assert.True(App.Active("Canvas/TutorialPage"));
            Assert.False(App.Get<AccountSystemManager>("Login").ticketIssued);
        }
    }
}
