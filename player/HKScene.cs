/*
 * Builds the app's scene in code. Load passes Build to Engine.LoadScene, and Build creates the
 * canvas pages, cameras, managers and login objects under fixed names. It fills the scripts'
 * serialized fields through Set, which uses reflection, and adds a few button listeners. The
 * helpers each create a named child under a parent and add UI components, so the paths
 * Commands.Find accepts, such as "Canvas/AnimationListPage/SoundToggle", follow from these calls.
 * Scene prefabs come from AddDataSetLoader: one KR and one EN loader, each holding
 * NUM_OF_AUGMENATIONS templates tagged augmentation under an inactive holder.
 */
using System.Linq;
using System.Reflection;
using DORDETEC.HK;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace HKPlayer
{
    /// <summary>
    /// The app's scene as the scene file would hold it: the objects the scripts look up by name, their
    /// components, and the fields and events the Inspector sets. Sprites and scene prefabs are blank
    /// placeholders with names.
    /// </summary>
    public static class HKScene
    {
        /// <summary>
        /// The default title id, which ends up in AccountSystemManager's mPlayFabTitleId;
        /// Commands.Launch uses the same default.
        /// </summary>
        public const string TitleId = "HKBRO";

        public static void Load(string titleId = TitleId)
        {
            Engine.LoadScene(() => Build(titleId));
        }

        static void Build(string titleId)
        {
            // The Canvas root; its CanvasManager receives most references at the end of Build,
            // once every object exists.
            var canvas = new GameObject("Canvas");
            var canvasManager = canvas.AddComponent<CanvasManager>();

            var background = Child(canvas, "Background");
            background.AddComponent<Image>();
            var backgroundSprites = background.AddComponent<BGSpriteController>();
            // These must be BGSpriteController field names. Each gets a sprite named "BG_" plus
            // the field, such as "BG_iPad_4x3".
            foreach (var field in new[] { "iPad_4x3", "iPhone_3x2", "iPhone_16x9", "android_1280x800" })
                Set(backgroundSprites, field, new Sprite("BG_" + field));

            // Only AnimationListPage, TutorialPage and ARScanPage start active; the other pages
            // start hidden.
            var animationListPage = Page(canvas, "AnimationListPage", true);
            foreach (var name in new[] { "BrochureLinkButton", "ARCameraButton", "TutorialButton", "TicketEventButton", "LanguageButton" })
                AddButton(animationListPage, name);
            var soundToggle = Child(animationListPage, "SoundToggle").AddComponent<Toggle>();
            var animationListButtonGroup = Child(animationListPage, "AnimationListButtonGroup");
            for (int i = 1; i <= AugmentationManager.NUM_OF_AUGMENATIONS; i++)
                AddButton(animationListButtonGroup, "AnimationPage" + i).image.sprite = new Sprite("AnimationPage" + i + "_Locked");

            var tutorialPage = Page(canvas, "TutorialPage", true);
            var tutorialCloseButton = AddButton(tutorialPage, "CloseButton");
            // The two listeners run in the order they were added: the page is hidden first, then
            // tutorialHasShown is set.
            tutorialCloseButton.onClick.AddListener(() => tutorialPage.SetActive(false));
            tutorialCloseButton.onClick.AddListener(() => canvasManager.tutorialHasShown = true);

            var arScanPage = Page(canvas, "ARScanPage", true);
            // HomeButton sits directly on Canvas, outside any page, and CanvasManager receives its
            // GameObject rather than the Button.
            var homeButton = AddButton(canvas, "HomeButton").gameObject;
            var fixedAugmentationPage = Page(canvas, "FixedAugmentationPage", false);
            AddButton(fixedAugmentationPage, "CloseButton");

            var registerPage = Page(canvas, "RegisterPage", false);
            // Age and gender pass on their ToggleGroup. Interest's toggles have no group, so it
            // passes on the holder GameObject instead.
            var registerFormElements = new RegisterFormElements
            {
                name = AddText(registerPage, "Name"),
                email = AddText(registerPage, "Email"),
                phoneNumber = AddText(registerPage, "PhoneNumber"),
                warningMsg = AddText(registerPage, "WarningText"),
                age = AddToggles(registerPage, "Age", true, "under20", "20 to 40", "40 to 60", "over60").GetComponent<ToggleGroup>(),
                gender = AddToggles(registerPage, "Gender", true, "male", "female", "lgbt").GetComponent<ToggleGroup>(),
                interest = AddToggles(registerPage, "Interest", false, "reality", "investment", "abroad", "etc")
            };
            AddButton(registerPage, "SubmitButton");
            AddButton(registerPage, "CloseButton");

            var ticketPage = Page(canvas, "TicketPage", false);
            var modalLanguageSelection = Page(canvas, "ModalLanguageSelection", false);
            AddButton(modalLanguageSelection, "EnglishButton");
            AddButton(modalLanguageSelection, "KoreanButton");
            var toast = Page(canvas, "Toast", false);
            var toastText = AddText(toast, "ToastText");
            var cityScapeLetterKR = Child(canvas, "CityScapeLetterKR");
            var cityScapeLetterEN = Child(canvas, "CityScapeLetterEN");

            // The MainCamera tag is what Camera.main looks for.
            var arCamera = new GameObject("ARCamera") { tag = "MainCamera" };
            arCamera.AddComponent<Camera>();
            // This is the VuforiaBehaviour that Commands' see and lose report to.
            arCamera.AddComponent<VuforiaBehaviour>();
            var arBackgroundPlane = Child(arCamera, "ARBackgroundPlane");

            var worldCamera = new GameObject("WorldCamera");
            worldCamera.AddComponent<Camera>();
            var worldCameraMovement = worldCamera.AddComponent<WorldCameraMovement>();
            // The hidden pose is 800 units up with 90° about x, looking straight down. The shown
            // pose is never set here, so it stays at zero position and zero rotation.
            Set(worldCameraMovement, "hiddenPosition", new Vector3(0, 800, 0));
            Set(worldCameraMovement, "hiddenRotation", new Vector3(90, 0, 0));

            var backgroundCamera = new GameObject("BackgroundCamera");
            backgroundCamera.AddComponent<Camera>();

            var augmentationManager = new GameObject("AugmentationManager").AddComponent<AugmentationManager>();
            // Korean uses the dataset "TEST_HK" with prefabs suffixed "_KR"; English uses
            // "TEST_HK_EN" with "_EN".
            Set(augmentationManager, "dynamicDataSetLoaderGameObject", AddDataSetLoader("DataSetLoader", "TEST_HK", "KR"));
            Set(augmentationManager, "dynamicDataSetLoaderGameObject_EN", AddDataSetLoader("DataSetLoader_EN", "TEST_HK_EN", "EN"));
            Set(augmentationManager, "mAnimationListButtonSprite", Enumerable.Range(1, AugmentationManager.NUM_OF_AUGMENATIONS).Select(i => new Sprite("AnimationPage" + i + "_Unlocked")).ToArray());

            var audio = new GameObject("AudioManager");
            var audioManager = audio.AddComponent<AudioManager>();
            Set(audioManager, "audioSourceClick", audio.AddComponent<AudioSource>());
            // The Toggle passes its new on/off value to AudioManager.Toggle each time it changes.
            soundToggle.onValueChanged.AddListener(audioManager.Toggle);

            var login = new GameObject("Login");
            var accountSystemManager = login.AddComponent<AccountSystemManager>();
            // The title id passed to Build arrives here.
            Set(accountSystemManager, "mPlayFabTitleId", titleId);
            var loginComponent = login.AddComponent<LoginComponent>();
            var register = login.AddComponent<SJPlayFabRegister>();
            login.AddComponent<InputfieldSlideScreen>();
            Set(loginComponent, "warningMsgText", AddText(login, "WarningText"));
            Set(loginComponent, "forgotPasswordText", AddText(login, "ForgotPasswordText"));
            Set(loginComponent, "signupText", AddText(login, "SignupText"));
            // The login fields get InputfieldFocused (focusable true); the Register group's fields
            // below do not.
            Set(loginComponent, "userNameInputField", AddInputField(login, "UserName", true));
            Set(loginComponent, "passwordNameInputField", AddInputField(login, "Password", true));
            foreach (var name in new[] { "LoginButton", "LoginWithFacebookIDButton", "StartWithoutLogInButton" })
                AddButton(login, name);
            var registerGroup = Child(login, "Register");
            Set(register, "email", AddInputField(registerGroup, "Email", false));
            Set(register, "password", AddInputField(registerGroup, "Password", false));
            Set(register, "confirmPassword", AddInputField(registerGroup, "ConfirmPassword", false));
            Set(register, "warningMSG", AddText(registerGroup, "WarningText"));
            // RegisterButton is wired to register.Register; the login buttons created above get no
            // listener here.
            AddButton(registerGroup, "RegisterButton").onClick.AddListener(register.Register);

            // Each name must match a CanvasManager field exactly, including the spellings
            // "cityScapeLeeterKR" and "cityScapeLeeterEN", or Set throws and Build stops.
            Set(canvasManager, "ARScanPage", arScanPage);
            Set(canvasManager, "tutorialPage", tutorialPage);
            Set(canvasManager, "homeButtonGameObject", homeButton);
            Set(canvasManager, "worldCamera", worldCamera);
            Set(canvasManager, "backgroundCamera", backgroundCamera);
            Set(canvasManager, "arBackgroundPlane", arBackgroundPlane);
            Set(canvasManager, "fixedAugmentationPage", fixedAugmentationPage);
            Set(canvasManager, "animationListButtonGroup", animationListButtonGroup);
            Set(canvasManager, "registerPage", registerPage);
            Set(canvasManager, "ticketPage", ticketPage);
            Set(canvasManager, "modalLanguageSelection", modalLanguageSelection);
            Set(canvasManager, "cityScapeLeeterKR", cityScapeLetterKR);
            Set(canvasManager, "cityScapeLeeterEN", cityScapeLetterEN);
            Set(canvasManager, "augmentationManager", augmentationManager);
            Set(canvasManager, "toastText", toastText);
            Set(canvasManager, "audioManager", audioManager);
            Set(canvasManager, "accountSystemManager", accountSystemManager);
            Set(canvasManager, "registerFormElements", registerFormElements);
            // animationListPage is assigned directly rather than through Set.
            canvasManager.animationListPage = animationListPage;
        }

        /// <summary>A dataset loader with its five scene prefabs, kept under an inactive holder.</summary>
        static GameObject AddDataSetLoader(string name, string dataSetName, string language)
        {
            var loader = new GameObject(name).AddComponent<DynamicDataSetLoader>();
            loader.dataSetName = dataSetName;
            var prefabs = Child(loader.gameObject, "Prefabs");
            // Deactivating the holder keeps every template inactive in the hierarchy.
            // Commands.ShownScene therefore skips them, and PrintScreen leaves them out.
            prefabs.SetActive(false);
            loader.augmentationPrefabs = Enumerable.Range(1, AugmentationManager.NUM_OF_AUGMENATIONS).Select(i =>
            {
                // For language "KR" and i = 3 this is "Scene3_KR".
                var prefab = Child(prefabs, "Scene" + i + "_" + language);
                // The tag Commands uses to find the shown scene and to print its pose.
                prefab.tag = "augmentation";
                prefab.AddComponent<BaseSceneManager>();
                return prefab;
            }).ToArray();
            return loader.gameObject;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Setting the parent appends the child as the last sibling, so siblings keep creation
            // order.
            child.transform.parent = parent.transform;
            return child;
        }

        static GameObject Page(GameObject parent, string name, bool active)
        {
            var page = Child(parent, name);
            // The CanvasGroup lets SJUtility.ShowUI fade the page's alpha; without one it would
            // only switch the page on or off.
            page.AddComponent<CanvasGroup>();
            page.SetActive(active);
            return page;
        }

        static Button AddButton(GameObject parent, string name)
        {
            var button = Child(parent, name);
            button.AddComponent<Image>();
            return button.AddComponent<Button>();
        }

        static Text AddText(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<Text>();
        }

        static InputField AddInputField(GameObject parent, string name, bool focusable)
        {
            var field = Child(parent, name);
            if (focusable) field.AddComponent<InputfieldFocused>();
            return field.AddComponent<InputField>();
        }

        /// <summary>A group of toggles; with grouped, a ToggleGroup keeps one of them on.</summary>
        static GameObject AddToggles(GameObject parent, string name, bool grouped, params string[] toggles)
        {
            var holder = Child(parent, name);
            // Without grouping each toggle's group is null, so the toggles switch independently.
            var group = grouped ? holder.AddComponent<ToggleGroup>() : null;
            foreach (var toggle in toggles) Child(holder, toggle).AddComponent<Toggle>().group = group;
            return holder;
        }

        /// <summary>Sets a serialized field as the Inspector does.</summary>
        static void Set(object target, string field, object value)
        {
            // Finds public or private instance fields of the target's own type; private fields
            // declared on a base class are not found. A wrong name makes GetField return null, and
            // SetValue then throws NullReferenceException. A value of the wrong type makes
            // SetValue throw ArgumentException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
